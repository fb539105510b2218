/*
 * Video playback window around a media element named Media. Given a source, it sets Media.Source
 * on load and then sets a VideoPlayViewModel wrapping Media as the DataContext. On close it closes
 * that view model's media element. Pressing the position slider pauses playback and releasing it
 * resumes. The fullscreen button switches between a borderless, topmost, maximized state and the
 * state saved in App.PreviousWindowStatus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using FormatFactory.ViewModel;
using Unosquare.FFplayDotNet;
using ValueBase = FactoryService.Util.ValueBase;

namespace FormatFactory.View
{
    /// <summary>
    /// VideoPlayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayWindow : Window
    {
        private string VideoSource = string.Empty;
        private readonly object ScreenshotSyncLock = new object();
        private readonly object RecorderSyncLock = new object();
        /// <summary>
        /// The last mouse location
        /// </summary>
        private DateTime LastMouseMoveTime = DateTime.UtcNow;
        private Point LastMousePosition = new Point(double.MinValue, double.MinValue);
        private DispatcherTimer MouseMoveTimer = null;
        private bool m_IsCaptureInProgress = false;
        /// <summary>
        /// Open the controller hide animation
        /// </summary>
        private Storyboard HideControllerAnimation { get { return this.FindResource("HideControlOpacity") as Storyboard; } }
        private Storyboard ShowControllerAnimation { get { return FindResource("ShowControlOpacity") as Storyboard; } }
        private static readonly Key[] TogglePlayPauseKeys = { Key.Play, Key.MediaPlayPause, Key.Space };
        /// <summary>
        /// 操控面板隐藏或显示动画完成
        /// </summary>
        private bool IsControllerHideCompleted = true;
        public VideoPlayWindow()
        {
            InitializeComponent();
        }
        public VideoPlayWindow(string videoSource)
        {
            InitializeComponent();
            VideoSource = videoSource;
            Loaded += VideoPlayWindow_Loaded;
            Closed += VideoPlayWindow_Closed;
        }

        /// <summary>
        /// Expects the DataContext set by the Loaded handler; the parameterless constructor wires
        /// neither handler.
        /// </summary>
        private void VideoPlayWindow_Closed(object sender, EventArgs e)
        {           
            (DataContext as VideoPlayViewModel).MediaElement.Close(null);
        }

        private void VideoPlayWindow_Loaded(object sender, RoutedEventArgs arg)
        {
            Dispatcher.Invoke(() =>
            {
                // A blank source leaves Media without one; a non-blank source must be an absolute
                // URI or the Uri constructor throws.
                if (!string.IsNullOrWhiteSpace(VideoSource))
                {
                    Media.Source = new Uri(VideoSource);
                }
                // The view model is created after Source is set, so it wraps an element whose
                // source is already assigned.
                DataContext = new VideoPlayViewModel(Media);
            }, System.Windows.Threading.DispatcherPriority.Loaded);
        }

        private void PositionSlider_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Media.Pause();
        }

        private void PositionSlider_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            Media.Play();
        }

        private void ToggleFullscreenButton_Click(object sender, RoutedEventArgs e)
        {
            var window = this;
            // WindowStyle.None marks fullscreen: leaving it restores the status captured on entry
            // and re-enables the display timeout.
            if (window.WindowStyle == WindowStyle.None)
            {
                App.PreviousWindowStatus.Apply(window);
                FactoryService.Util.WindowStatus.EnableDisplayTimeout();
            }
            else
            {
                App.PreviousWindowStatus.Capture(window);
                window.WindowStyle = WindowStyle.None;
                window.ResizeMode = ResizeMode.NoResize;
                window.Topmost = true;
                // Passing through Normal makes the maximize apply even when the window was already
                // maximized, so it fills the screen with the new borderless style.
                window.WindowState = WindowState.Normal;
                window.WindowState = WindowState.Maximized;
                FactoryService.Util.WindowStatus.DisableDisplayTimeout();

            }
        }
    }
}
