/*
 * Code-behind for the playlist panel. It only loads its XAML, and its selection handler does
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace FormatFactory.Controls
{
    /// <summary>
    /// PlaylistPanelControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlaylistPanelControl : UserControl
    {
        public PlaylistPanelControl()
        {
            InitializeComponent();
        }

        private void PlaylistItemsControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
    }
}
