using MaterialDesignThemes.Wpf;

namespace FormatFactory.Controls
{
    /// <summary>
    /// Handles the closing of the dialogs shown on the main window's "RootDialog" host.
    /// </summary>
    public static class RootDialog
    {
        /// <summary>
        /// The callers close their own views before the dialog, so nothing is left to do here.
        /// </summary>
        public static void ClosingEventHandler(object sender, DialogClosingEventArgs eventArgs)
        {
        }
    }
}
