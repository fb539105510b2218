using FormatFactory.Utility;
using FormatFactory.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unosquare.FFplayDotNet;

namespace FormatFactory.View
{
    /// <summary>
    /// CutPage.xaml 的交互逻辑
    /// </summary>
    public partial class CutPage : Page
    {
        private Unosquare.FFplayDotNet.MediaElement Media;
        public CutPage()
        {
            this.InitializeComponent();
            Loaded += CutPage_Loaded;
        }

        /// <summary>
        /// Runs on every Loaded of the kept page. The first load adds its one player to
        /// CutPageGrid and makes it MediaHelper.CutMediaElement.
        /// </summary>
        private void CutPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (Media != null)
            {
                return;
            }
            Media = new Unosquare.FFplayDotNet.MediaElement();
            Media.Name = "Media";
            Media.Background = new SolidColorBrush(Colors.White);
            // Playback starts as soon as media is opened.
            Media.LoadedBehavior = MediaState.Play;
            CutPageGrid.Children.Add(Media);
            // Assigned before CutOnApplicationLoaded so the helper acts on this instance.
            MediaHelper.CutMediaElement = Media;
            MediaHelper.CutOnApplicationLoaded();
        }
    }
}
