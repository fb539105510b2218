using System.Runtime.InteropServices;
using System.Windows;

namespace FactoryService.Util
{
    /// <summary>
    /// Keeps a window's look and place while it is shown full screen, to restore it afterwards.
    /// </summary>
    public class WindowStatus
    {
        private const uint EsContinuous = 0x80000000;
        private const uint EsSystemRequired = 0x00000001;
        private const uint EsDisplayRequired = 0x00000002;

        private WindowStyle style;
        private WindowState state;
        private ResizeMode resizeMode;
        private bool topmost;
        private Rect bounds;

        public void Capture(Window window)
        {
            style = window.WindowStyle;
            state = window.WindowState;
            resizeMode = window.ResizeMode;
            topmost = window.Topmost;
            // RestoreBounds is the normal-state rectangle even while maximized or minimized. It is
            // Empty if the window has not been shown.
            bounds = window.RestoreBounds;
        }

        public void Apply(Window window)
        {
            window.WindowStyle = style;
            window.ResizeMode = resizeMode;
            window.Topmost = topmost;
            window.WindowState = state;
            // An Empty rectangle holds infinite sizes, so placement is skipped rather than
            // applied.
            if (!bounds.IsEmpty)
            {
                window.Left = bounds.Left;
                window.Top = bounds.Top;
                window.Width = bounds.Width;
                window.Height = bounds.Height;
            }
        }

        /// <summary>
        /// Keeps the display on until EnableDisplayTimeout.
        /// </summary>
        public static void DisableDisplayTimeout()
        {
            // With the continuous flag the request lasts until the next call on this thread, so
            // the matching EnableDisplayTimeout belongs on the same thread.
            SetThreadExecutionState(EsContinuous | EsSystemRequired | EsDisplayRequired);
        }

        public static void EnableDisplayTimeout()
        {
            // The continuous flag alone clears the system and display requirements set earlier.
            SetThreadExecutionState(EsContinuous);
        }

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(uint flags);
    }
}
