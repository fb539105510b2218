/*
 * Sets up the application at startup: handlers that show unhandled exceptions in message boxes,
 * shared data, the main window, analytics, the language and the tray icon with its show, hide and
 * exit menu. Static members give the rest of the program the view-model locator, the tray icon and
 * shared window state. On exit it deletes the files left in the cut, format and join image
 * directories.
 */
using GalaSoft.MvvmLight.Messaging;
using FormatFactory.Utility;
using FormatFactory.View;
using FormatFactory.ViewModel;
using H.NotifyIcon;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace FormatFactory
{
    public partial class App : Application
    {
        /// <summary>
        /// One shared instance for the whole program, created when App is first touched.
        /// </summary>
        public static readonly FactoryService.Util.WindowStatus PreviousWindowStatus = new FactoryService.Util.WindowStatus();

        /// <summary>
        /// Null until TaskbarIconInit assigns it from the Taskbar resource.
        /// </summary>
        public static TaskbarIcon Taskbar;

        public static ViewModelLocator Locator
        {
            // Looked up on each call; null when the Locator resource is not a ViewModelLocator.
            get { return Current.Resources["Locator"] as ViewModelLocator; }
        }

        public static bool IsInDesignMode
        {
            // True when the current application is not this App class, as in a designer host, or
            // when the design-mode property defaults to true.
            get { return !(Current is App) || (bool)System.ComponentModel.DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue; }
        }

        public App()
        {
            // Subscribed here rather than at startup, so the cleanup runs on exit however startup
            // went.
            this.Exit += Application_Exit;
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.DispatcherUnhandledException += App_DispatcherUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            FactoryService.Util.ValueBase.LoadData();
            AppDomain.CurrentDomain.UnhandledException+= CurrentDomain_UnhandledException;
            Current.MainWindow = new MainWindow();
            Current.MainWindow.Show();
            try
            {
                // Any exception from starting analytics is swallowed, so the language and tray
                // setup below still run.
                Analytic.Core.AnalyticStart.Start("YOUR_ANALYTICS_ID", "格式工厂", "1.0.26", "示例下载站", "格式工厂使用",
                        "Home", "distributor.example");
            }
            catch { }
            FormatFactory.Utility.LanguageHelper.LoadLanguage();
            // TaskbarIconInit reads its labels through LanguageHelper.GetValue and runs only after
            // LoadLanguage.
            TaskbarIconInit();
        }

        public void TaskbarIconInit()
        {
            // FindResource throws when no Taskbar resource exists.
            Taskbar = (TaskbarIcon)FindResource("Taskbar");
            Taskbar.ToolTipText = LanguageHelper.GetValue("WindowTitle");

            ContextMenu Menu = new ContextMenu();

            MenuItem ShowWindowItem = new MenuItem();
            ShowWindowItem.Header = LanguageHelper.GetValue("ShowWindow");
            ShowWindowItem.Command = Locator.TaskbarIcon.ShowWindowCommand;
            Menu.Items.Add(ShowWindowItem);

            MenuItem HideWindowItem = new MenuItem();
            HideWindowItem.Header = LanguageHelper.GetValue("HideWindow");
            HideWindowItem.Command = Locator.TaskbarIcon.HideWindowCommand;
            Menu.Items.Add(HideWindowItem);

            MenuItem ExitWindowItem = new MenuItem();
            ExitWindowItem.Header = LanguageHelper.GetValue("ExitApplication");
            ExitWindowItem.Command = Locator.TaskbarIcon.ExitApplicationCommand;

            Menu.Items.Add(ExitWindowItem);
            Taskbar.ContextMenu = Menu;
            // A tray icon kept as a resource is shown only once created.
            Taskbar.ForceCreate(false);
        }
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                // One try covers all three folders, so a failure on one skips those after it;
                // Clear deletes top-level files only, leaving subfolders.
                Clear(FactoryService.Util.ValueBase.CutImageDirectory);
                Clear(FactoryService.Util.ValueBase.ForamtImageDirectory);
                Clear(FactoryService.Util.ValueBase.JoinImageDirectory);
            }
            catch
            {

            }
        }
        private void Clear(string Folder)
        {
            var DirectoryInfo = new DirectoryInfo(Folder);
            foreach (var file in DirectoryInfo.GetFiles())
            {
                file.Delete();
            }
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var msg = new StringBuilder();
            // A terminating exception gets a leading line, since the process ends after this
            // handler.
            if (e.IsTerminating)
                msg.Append("程序发生致命错误，将终止，请联系运营商！\n");
            msg.Append("捕获未处理异常：");
            // A thrown object that is not an Exception is appended through its string form.
            if (e.ExceptionObject is Exception)
                msg.Append(((Exception)e.ExceptionObject).Message);
            else
                msg.Append(e.ExceptionObject);
            MessageBox.Show(msg.ToString());
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            var msg = "捕获线程内未处理异常：" + e.Exception.Message;
            // Marks the exception observed so the runtime does not escalate it as unhandled.
            e.SetObserved();
            // Raised on the finalizer thread, so the message is shown from the UI thread.
            Current.Dispatcher.BeginInvoke(new Action(() => MessageBox.Show(msg)));
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // Marking it handled keeps the application running after an exception on the UI
                // thread, once the user has been told of it.
                e.Handled = true;
                MessageBox.Show("捕获未处理异常：" + e.Exception.Message);
            }
            catch { }
        }
        public static bool IsNewOpenVideo = false;
    }
}
