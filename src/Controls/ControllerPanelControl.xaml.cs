/*
 * Code-behind for the playback controller panel. It pauses the shared cut media element while the
 * user presses on the position slider or the fragment picker, and resumes playback on release. The
 * fragment picker resumes only when the controller panel view model's PauseButtonVisibility is
 * true. The Loaded handler and both fragment slider handlers are empty.
 */
using CommonServiceLocator;
using FormatFactory.Utility;
using GalaSoft.MvvmLight.Ioc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FormatFactory.Controls
{
    /// <summary>
    /// ControllerPanelControl.xaml 的交互逻辑
    /// </summary>
    public partial class ControllerPanelControl : UserControl
    {
        public ControllerPanelControl()
        {
            InitializeComponent();
            this.Loaded += ControllerPanelControl_Loaded;
        }

        private void ControllerPanelControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void PositionSlider_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pausing on press keeps the media still while the thumb is dragged. The matching
            // button-up handler always calls Play, whatever the state was before the press.
            MediaHelper.CutMediaElement.Pause();
        }

        private void PositionSlider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MediaHelper.CutMediaElement.Play();
        }

        private void MediaFragmentPicker_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MediaHelper.CutMediaElement.Pause();
        }

        private void MediaFragmentPicker_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Unlike the position slider, release here resumes playback only when the view model
            // flag is set. Otherwise the media stays paused.
            if (App.Locator.ControllerPanel.PauseButtonVisibility)
            {
                MediaHelper.CutMediaElement.Play();
            }
        }

        private void FragMentPicker_CustomSliderLeft_ValueChanged(object sender, RoutedEventArgs e)
        {
        }

        private void FragMentPicker_CustomSliderRight_ValueChanged(object sender, RoutedEventArgs e)
        {
        }
    }
}
