/*
 * Backs the tray icon's menu. Showing brings the main window back from hidden or minimized and
 * gives it focus, hiding takes it out of view while the program keeps running, and exiting asks
 * ExitWindow first. Each command reads Application.Current.MainWindow when it runs.
 */
using FormatFactory.View;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;

namespace FormatFactory.ViewModel
{
    /// <summary>
    /// The commands of the tray icon's menu.
    /// </summary>
    public class TaskbarIconViewModel : ViewModelBase
    {
        public TaskbarIconViewModel()
        {
            ShowWindowCommand = new RelayCommand(ShowWindowCommandExcuted);
            HideWindowCommand = new RelayCommand(HideWindowCommandExcuted);
            ExitApplicationCommand = new RelayCommand(ExitApplicationCommandExcuted);
        }

        private void ShowWindowCommandExcuted()
        {
            Window window = Application.Current.MainWindow;
            window.Show();
            // Show alone leaves a minimized window minimized, so its state is put back to Normal
            // before Activate brings it to the front.
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
        }

        private void HideWindowCommandExcuted()
        {
            Application.Current.MainWindow.Hide();
        }

        /// <summary>
        /// Ends the program once ExitWindow is confirmed.
        /// </summary>
        private void ExitApplicationCommandExcuted()
        {
            // ShowDialog gives true only when the dialog sets its result to true; any other close
            // gives false or null, and the program keeps running.
            if (new ExitWindow().ShowDialog() == true)
            {
                Application.Current.Shutdown();
            }
        }

        public RelayCommand ShowWindowCommand { get; private set; }

        public RelayCommand HideWindowCommand { get; private set; }

        public RelayCommand ExitApplicationCommand { get; private set; }
    }
}
