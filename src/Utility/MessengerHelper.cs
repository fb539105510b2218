namespace FormatFactory.Utility
{
    /// <summary>
    /// Tokens of the messages between views and view models.
    /// </summary>
    public static class MessengerHelper
    {
        /// <summary>
        /// JoinListModel: the join clip now playing.
        /// </summary>
        public static readonly string CurrentJoinModel = nameof(CurrentJoinModel);

        /// <summary>
        /// double: seconds on the join timeline to go to, paused.
        /// </summary>
        public static readonly string JoinListResetPause = nameof(JoinListResetPause);

        /// <summary>
        /// double: seconds on the join timeline to play from.
        /// </summary>
        public static readonly string JoinListResetPlay = nameof(JoinListResetPlay);

        /// <summary>
        /// int: the PageEnum id of the page opened, -1 for a page outside it.
        /// </summary>
        public static readonly string NavToken = nameof(NavToken);

        /// <summary>
        /// bool: the settings page was opened.
        /// </summary>
        public static readonly string PageNavigate = nameof(PageNavigate);

        /// <summary>
        /// bool false: a conversion started, so no other may start.
        /// </summary>
        public static readonly string NoCanFormatModelToken = nameof(NoCanFormatModelToken);

        /// <summary>
        /// bool true: a conversion ended.
        /// </summary>
        public static readonly string CanFormatModelToken = nameof(CanFormatModelToken);
    }
}
