using FormatFactory.Controls;
using FormatFactory.Utility;
using FormatFactory.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Unosquare.FFplayDotNet;

namespace FormatFactory.View
{
    /// <summary>
    /// JoinPage.xaml 的交互逻辑
    /// </summary>
    public partial class JoinPage : Page
    {
        private Unosquare.FFplayDotNet.MediaElement Media;
        public JoinPage()
        {
            this.InitializeComponent();
            Loaded += JoinPage_Loaded;
           
        }

        /// <summary>
        /// Runs on every Loaded of the kept page. The first load adds its one player to
        /// JoinPageGrid and makes it MediaHelper.JoinMediaElement.
        /// </summary>
        private void JoinPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (Media != null)
            {
                return;
            }
            Media = new Unosquare.FFplayDotNet.MediaElement();
            Media.Name = "Media";
            // ColorConverter parses the color name; an unknown name would throw.
            Media.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("white"));
            Media.LoadedBehavior = MediaState.Play;
            JoinPageGrid.Children.Add(Media);
            // Assigned before JoinOnApplicationLoaded so the helper acts on this instance.
            MediaHelper.JoinMediaElement = Media;
            MediaHelper.JoinOnApplicationLoaded();
        }
    }
}
