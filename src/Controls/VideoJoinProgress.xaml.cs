/*
 * Code-behind for the join progress view, which shows elapsed time and a percentage. Once loaded,
 * a background task ticks every second and posts the elapsed time to the text block until Close
 * clears the flag. ProgressUpdate runs through the application dispatcher, so it can be called
 * from a worker thread.
 */
using FormatFactory.Utility;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FormatFactory.Controls
{
    /// <summary>
    /// VideoJoinProgress.xaml 的交互逻辑
    /// </summary>
    public partial class VideoJoinProgress : UserControl
    {
        private bool isJoin = true;
        public VideoJoinProgress()
        {
            InitializeComponent();
            this.Loaded += VideoJoinProgress_Loaded;
        }

        private void VideoJoinProgress_Loaded(object sender, RoutedEventArgs e)
        {
            Task.Run(() =>
            {
                double n = 0;
                while (isJoin)
                {
                    // n counts whole seconds, so at n = 75 the text shows 00:01:15 in the default
                    // TimeSpan format.
                    var time=TimeSpan.FromSeconds(n);
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        txtTime.Text = time.ToString();
                    }), System.Windows.Threading.DispatcherPriority.Loaded, null);
                    System.Threading.Thread.Sleep(1000);
                    n++;
                }
            });
        }

        public void ProgressUpdate(double value)
        {
            try
            {
                // Invoke blocks the caller until the update runs, and any exception it raises is
                // discarded. A value of 42.5 is shown as 42.50%.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                 {
                     currentProgress.Value = value;
                     txtProgress.Text = value.ToString("0.00") + "%";
                 }));
            }
            catch (Exception)
            {

            }
        }

        public void Close()
        {
            // Clearing the flag ends the timer loop after its current sleep. The bar is then reset
            // to 0 and the text to the localized Prepare string.
            isJoin = false;
            currentProgress.Value = 0;
            txtProgress.Text = LanguageHelper.GetValue("Prepare");
        }
    }
}
