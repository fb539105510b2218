using FormatFactory.View;

namespace FormatFactory.Utility
{
    /// <summary>
    /// The pages the main window shows, each made once, and the join's save form.
    /// </summary>
    public static class PageNavigateHelper
    {
        public static MainPage MainPage { get; } = new MainPage();

        public static CutPage CutPage { get; } = new CutPage();

        public static JoinPage JoinPage { get; } = new JoinPage();

        public static ForamtPage FormatPage { get; } = new ForamtPage();

        public static SettingPage SettingPage { get; } = new SettingPage();

        public static MorePage MorePage { get; } = new MorePage();

        /// <summary>
        /// Made anew each time the join is saved.
        /// </summary>
        public static SaveWindow SaveWindow { get; set; }
    }
}
