using FormatFactory.Utility;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Controls;

namespace FormatFactory.View
{
    /// <summary>
    /// The format conversion page.
    /// </summary>
    public partial class ForamtPage : Page
    {
        public ForamtPage()
        {
            InitializeComponent();
            // Conversions run on workers, which tell when one starts (false) and ends (true); the
            // start controls can be used only between runs.
            Messenger.Default.Register<bool>(this, MessengerHelper.NoCanFormatModelToken, EnableStart);
            Messenger.Default.Register<bool>(this, MessengerHelper.CanFormatModelToken, EnableStart);
        }

        private void EnableStart(bool canFormat)
        {
            Dispatcher.Invoke(() => StartPanel.IsEnabled = canFormat);
        }
    }
}
