/*
 * Code-behind for a page whose only logic is loading its XAML layout.
 */
using System.Windows.Controls;

namespace FormatFactory.View
{
    /// <summary>
    /// SplitPage.xaml 的交互逻辑
    /// </summary>
    public partial class SplitPage : Page
    {
        public SplitPage()
        {
            InitializeComponent();
        }
    }
}
