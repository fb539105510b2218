/*
 * Code-behind for the join list that scrolls the list when the selection changes. After the
 * control loads, the list's ScrollViewer is found through the scroll pattern of its automation
 * peer. The selected item's index is then passed to it as the vertical offset.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace FormatFactory.Controls
{
    /// <summary>
    /// JoinListPanelControl.xaml 的交互逻辑
    /// </summary>
    public partial class JoinListPanelControl : UserControl
    {
        ListBoxAutomationPeer listBoxAutomationPeer;
        ScrollViewer scrollViewer;
        public JoinListPanelControl()
        {
            InitializeComponent();
            this.Loaded += JoinListPanelControl_Loaded;
            // The peer is created in the constructor so the Loaded handler can ask it for the
            // Scroll pattern.
            listBoxAutomationPeer = new ListBoxAutomationPeer(this.PlaylistItemsControl);
        }

        private void JoinListPanelControl_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollViewerAutomationPeer scrollAutomation = listBoxAutomationPeer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            // The Scroll pattern is returned as a ScrollViewerAutomationPeer, and its Owner is the
            // ScrollViewer inside the list's template.
            scrollViewer = scrollAutomation.Owner as ScrollViewer;
        }

        private void PlaylistItemsControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (PlaylistItemsControl.SelectedItem == null) return;
            var index = PlaylistItemsControl.Items.IndexOf(PlaylistItemsControl.SelectedItem);
            // Until Loaded has stored the ScrollViewer, the scroll is queued at Loaded dispatcher
            // priority instead of running at once.
            if (scrollViewer == null)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    scrollViewer.ScrollToVerticalOffset(index);
                }), System.Windows.Threading.DispatcherPriority.Loaded, null);
            }
            else
            {
                scrollViewer.ScrollToVerticalOffset(index);
            }
        }
    }
}
