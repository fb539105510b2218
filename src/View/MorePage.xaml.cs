/*
 * Page with no code-behind logic beyond loading its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace FormatFactory.View
{
    /// <summary>
    /// MorePage.xaml 的交互逻辑
    /// </summary>
    public partial class MorePage : Page
    {
        public MorePage()
        {
            this.InitializeComponent();
        }

    }
}
