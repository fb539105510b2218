/*
 * Code-behind for the join panel. It keeps the list selection in step with the current join model
 * sent over the MvvmLight messenger. It also turns a mouse press on the list into a slider
 * position. A press sends that position with the pause token, and the following release sends the
 * same value with the play token.
 */
using FormatFactory.Utility;
using GalaSoft.MvvmLight.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FormatFactory.Controls
{
    /// <summary>
    /// JoinControlPanel.xaml 的交互逻辑
    /// </summary>
    public partial class JoinControlPanel : UserControl
    {
        private FactoryModel.Model.JoinListModel currentListModel;
        private double slideValue;
        public JoinControlPanel()
        {
            InitializeComponent();
            this.Loaded += JoinControlPanel_Loaded;
        }

        private void JoinControlPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Registration happens in the Loaded handler and is keyed by the CurrentJoinModel
            // token. Each model received becomes the list's selected item.
            Messenger.Default.Register<FactoryModel.Model.JoinListModel>(this, MessengerHelper.CurrentJoinModel, CurrentJoinModelChanged);
        }

        private void CurrentJoinModelChanged(FactoryModel.Model.JoinListModel model)
        {
            this.joinListBox.SelectedItem = model;
        }

        private void joinListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
              var model = joinListBox.SelectedItem as FactoryModel.Model.JoinListModel;
            if (model != null)
            {
                Point point = e.GetPosition(joinListBox);
                currentListModel = model;
                // Maps the click's X position onto the slider range. On a slider 600 pixels wide
                // with Maximum 120, a click at X 150 gives 150 / 600 * 120 = 30.
                slideValue = (point.X / this.JoinSlide.ActualWidth) * this.JoinSlide.Maximum;
                Messenger.Default.Send(slideValue, MessengerHelper.JoinListResetPause);
            }
        }

        private void joinListBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // currentListModel is never cleared once set, so every later release sends the most
            // recently computed slideValue.
            if (currentListModel!=null)
            {
                Messenger.Default.Send(slideValue, MessengerHelper.JoinListResetPlay);
            }
        }
    }
}
