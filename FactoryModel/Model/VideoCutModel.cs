using GalaSoft.MvvmLight;
using System;

namespace FactoryModel.Model
{
    /// <summary>
    /// One clip of the cut playlist; Duration is the range the cut can pick from.
    /// </summary>
    public class VideoCutModel : ObservableObject
    {
        private string title;
        private string mediaSource;
        private TimeSpan duration;

        public string Title { get => title; set => Set(ref title, value); }
        public string MediaSource { get => mediaSource; set => Set(ref mediaSource, value); }
        public TimeSpan Duration { get => duration; set => Set(ref duration, value); }
    }
}
