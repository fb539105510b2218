using FormatFactory.Controls;
using FormatFactory.Utility;
using FormatFactory.View;
using FormatFactory.ViewModel;
using FormatFactory.ViewModel.Common;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using MaterialDesignThemes.Wpf;
using Unosquare.FFplayDotNet.Core;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace FormatFactory
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private DateTime LastMouseMoveTime;
        private Point LastMousePosition;

        /// <summary>
        /// Gets the hide controller animation.
        /// </summary>
        /// <value>
        /// The hide controller animation.
        /// </value>
        private Storyboard HideControllerAnimation
        {
            get
            {
                // Looked up on each access. FindResource throws if the key is missing, and "as"
                // yields null if the resource is not a Storyboard.
                return this.FindResource("HideControlOpacity") as Storyboard;
            }
        }

        /// <summary>
        /// Gets the show controller animation.
        /// </summary>
        /// <value>
        /// The show controller animation.
        /// </value>
        private Storyboard ShowControllerAnimation
        {
            get
            {
                return this.FindResource("ShowControlOpacity") as Storyboard;
            }
        }

     


        /// <summary>
        /// The mouse move timer
        /// </summary>
        private DispatcherTimer MouseMoveTimer;
  
        /// <summary>
        /// The m is capture in progress
        /// </summary>
        private bool m_IsCaptureInProgress = false;

        /// <summary>
        /// The is controller hide completed
        /// </summary>
        private bool IsControllerHideCompleted;

        /// <summary>
        /// The screenshot synchronize lock
        /// </summary>
        private readonly object ScreenshotSyncLock = new object();

        /// <summary>
        /// The recorder synchronize lock
        /// </summary>
        private readonly object RecorderSyncLock = new object();



        #region - Constructors and Destructors -

        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow"/> class.
        /// </summary>
        public MainWindow()
        {
            // Must come first, because the message handler below uses the named elements mainGrid
            // and waitTing.
            this.InitializeComponent();
            this.Closed += MainWindow_Closed;
            this.Closing += MainWindow_Closing;

            // Only messages sent with OpenWaittingToken arrive here. 1 dims the grid to 0.2 and
            // shows the overlay, 2 restores both, and any other value is ignored.
            Messenger.Default.Register<int>(this, RegisterTokenHelper.OpenWaittingToken, (type) =>
            {
                // Senders may be on background threads. Invoke blocks the sender until the UI
                // thread has applied the change.
                this.Dispatcher.Invoke(() => {
                    if (type == 1)
                    {
                        mainGrid.Opacity = 0.2;
                        this.waitTing.Visibility = Visibility.Visible;

                    }
                    else if (type == 2)
                    {
                        mainGrid.Opacity = 1;
                        this.waitTing.Visibility = Visibility.Collapsed;
                    }
                });
            
            });


        }


        private static readonly Key[] TogglePlayPauseKeys = new Key[3]
        {
            Key.Play,
            Key.MediaPlayPause,
            Key.Space
        };
        #endregion

        #region - Event Handlers -

        /// <summary>
        /// Handles the Closing event of the View control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Closing to the tray only hides the window, as a closed window cannot be shown again.
            if (!FactoryService.Util.ValueBase.IsExit)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        /// <summary>
        /// Handles the Closed event of the View control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            try
            {
                // Shutdown raises Application.Exit, which clears the temporary image folders.
                // Otherwise the window is only hidden and the process keeps running.
                if (FactoryService.Util.ValueBase.IsExit)
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    this.Hide();
                }
            }
            catch
            {
                
            }
        }
        #endregion
    }
}
