// Stand-in for MaterialDesignThemes.Wpf (Material Design in XAML), which no registry here serves:
// a small working dialog host with the members FormatFactory calls.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    public class DialogClosingEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Shows one dialog at a time over its content, which it dims and blocks meanwhile. The dialog
    /// closes when CloseDialogCommand is executed on an element inside it, or with no target while
    /// the keyboard focus is inside it.
    /// </summary>
    public class DialogHost : Grid
    {
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand();

        private static readonly Dictionary<string, DialogHost> hosts = new Dictionary<string, DialogHost>();
        private string identifier;
        private Border overlay;
        private DialogClosingEventHandler closing;

        public DialogHost()
        {
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (sender, e) => Close()));
        }

        /// <summary>
        /// The name Show finds this host by.
        /// </summary>
        public string Identifier
        {
            get { return identifier; }
            set
            {
                identifier = value;
                hosts[value] = this;
            }
        }

        /// <summary>
        /// Shows content on the host named dialogIdentifier, closing the dialog it shows; the
        /// handler is called when this one closes.
        /// </summary>
        public static void Show(object content, object dialogIdentifier, DialogClosingEventHandler closingEventHandler)
        {
            DialogHost host = hosts[(string)dialogIdentifier];
            host.Close();
            host.closing = closingEventHandler;
            host.overlay = new Border
            {
                Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0)),
                Child = new Border
                {
                    Background = Brushes.White,
                    Padding = new Thickness(16),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Child = new ContentPresenter { Content = content }
                }
            };
            host.Children.Add(host.overlay);
        }

        private void Close()
        {
            if (overlay != null)
            {
                Children.Remove(overlay);
                overlay = null;
                closing?.Invoke(this, new DialogClosingEventArgs());
            }
        }
    }
}
