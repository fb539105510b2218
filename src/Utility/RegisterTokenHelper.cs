namespace FormatFactory.Utility
{
    public static class RegisterTokenHelper
    {
        /// <summary>
        /// int: 1 shows the main window's waiting overlay, 2 hides it.
        /// </summary>
        public static readonly string OpenWaittingToken = nameof(OpenWaittingToken);
    }
}
