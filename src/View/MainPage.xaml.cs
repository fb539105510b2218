/*
 * Home page whose three buttons switch the main view model's CurrentPage to the cut, join or
 * format page held by PageNavigateHelper, reached through App.Locator.
 */
using System.Windows;
using System.Windows.Controls;

namespace FormatFactory.View
{
    /// <summary>
    /// MainPage.xaml 的交互逻辑
    /// </summary>
    public partial class MainPage : Page
    {
        public MainPage()
        {
            this.InitializeComponent();
        }

        private void btnVideoCut_Click(object sender, RoutedEventArgs e)
        {
            // App.Locator resolves the Locator resource again on each click.
            App.Locator.Main.CurrentPage = Utility.PageNavigateHelper.CutPage;
        }

        private void btnVideoJoin_Click(object sender, RoutedEventArgs e)
        {
            App.Locator.Main.CurrentPage = Utility.PageNavigateHelper.JoinPage;
        }

        private void btnVideoFormat_Click(object sender, RoutedEventArgs e)
        {
            App.Locator.Main.CurrentPage = Utility.PageNavigateHelper.FormatPage;
        }
    }
}
