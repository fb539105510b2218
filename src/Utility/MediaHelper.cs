using FormatFactory.ViewModel;
using Unosquare.FFplayDotNet;

namespace FormatFactory.Utility
{
    /// <summary>
    /// The players of the cut and join pages, which each page makes when it first loads.
    /// </summary>
    public static class MediaHelper
    {
        public static MediaElement CutMediaElement { get; set; }

        public static MediaElement JoinMediaElement { get; set; }

        /// <summary>
        /// Lets the cut controls know when CutMediaElement has opened a clip.
        /// </summary>
        public static void CutOnApplicationLoaded()
        {
            CutMediaElement.MediaOpened += App.Locator.ControllerPanel.MediaOpended;
        }

        /// <summary>
        /// Hands JoinMediaElement to the join list, which follows its position on the timeline and
        /// plays the next clip when one ends.
        /// </summary>
        public static void JoinOnApplicationLoaded()
        {
            JoinListPanelViewModel joinListPanel = App.Locator.JoinListPanel;
            joinListPanel.JoinMediaElement = JoinMediaElement;
            JoinMediaElement.MediaEnded += (sender, e) => joinListPanel.NextSourceAction();
            JoinMediaElement.PositionChanged += (sender, e) => joinListPanel.PositionChangeAction();
        }
    }
}
