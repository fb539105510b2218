using GalaSoft.MvvmLight;
using System;

namespace FactoryModel.Model
{
    /// <summary>
    /// One clip of the join playlist; Percent is its share of the joined length.
    /// </summary>
    public class JoinListModel : ObservableObject
    {
        private int id;
        private string title;
        private string fileSource;
        private TimeSpan duration;
        private bool hasAudio;
        private string foramt;
        private string imageSource;
        private DateTime createTime;
        private string codeTitle;
        private string rate;
        private double percent;

        /// <summary>
        /// Every setter goes through Set, which raises PropertyChanged only when the new value
        /// differs from the old one.
        /// </summary>
        public int Id { get => id; set => Set(ref id, value); }
        public string Title { get => title; set => Set(ref title, value); }
        public string FileSource { get => fileSource; set => Set(ref fileSource, value); }
        public TimeSpan Duration { get => duration; set => Set(ref duration, value); }
        public bool HasAudio { get => hasAudio; set => Set(ref hasAudio, value); }
        public string Foramt { get => foramt; set => Set(ref foramt, value); }
        public string ImageSource { get => imageSource; set => Set(ref imageSource, value); }
        public DateTime CreateTime { get => createTime; set => Set(ref createTime, value); }
        public string CodeTitle { get => codeTitle; set => Set(ref codeTitle, value); }
        /// <summary>
        /// Frame size as "WxH".
        /// </summary>
        public string Rate { get => rate; set => Set(ref rate, value); }
        /// <summary>
        /// Stored as given. Nothing in this class derives it from Duration, so it must be refreshed
        /// by whoever changes the clip list.
        /// </summary>
        public double Percent { get => percent; set => Set(ref percent, value); }
    }
}
