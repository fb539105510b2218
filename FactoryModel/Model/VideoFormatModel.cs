using GalaSoft.MvvmLight;
using System;

namespace FactoryModel.Model
{
    /// <summary>
    /// One clip of the conversion list and the state of its conversion to FormatEnum.
    /// </summary>
    public class VideoFormatModel : ObservableObject
    {
        private int id;
        private string title;
        private string videoSource;
        private FormatEnum formatEnum;
        private string currentStatus;
        private TimeSpan duration;
        private string bitRate;
        private string imageSource;
        private string rate;
        /// <summary>
        /// Enable and CanFormat start true, so a newly added clip is enabled and can be converted
        /// before anything sets them. IsFormated and Progress start at false and 0.
        /// </summary>
        private bool enable = true;
        private bool canFormat = true;
        private bool isFormated;
        private double progress;
        private string savedFileSource;

        /// <summary>
        /// Set raises PropertyChanged only on a real change, so rewriting the same status or
        /// progress does not refresh bound views.
        /// </summary>
        public int Id { get => id; set => Set(ref id, value); }
        public string Title { get => title; set => Set(ref title, value); }
        public string VideoSource { get => videoSource; set => Set(ref videoSource, value); }
        public FormatEnum FormatEnum { get => formatEnum; set => Set(ref formatEnum, value); }
        public string CurrentStatus { get => currentStatus; set => Set(ref currentStatus, value); }
        public TimeSpan Duration { get => duration; set => Set(ref duration, value); }
        /// <summary>
        /// Estimated size of the clip, e.g. "9.77M".
        /// </summary>
        public string BitRate { get => bitRate; set => Set(ref bitRate, value); }
        public string ImageSource { get => imageSource; set => Set(ref imageSource, value); }
        public string Rate { get => rate; set => Set(ref rate, value); }
        public bool Enable { get => enable; set => Set(ref enable, value); }
        public bool CanFormat { get => canFormat; set => Set(ref canFormat, value); }
        public bool IsFormated { get => isFormated; set => Set(ref isFormated, value); }
        public double Progress { get => progress; set => Set(ref progress, value); }
        /// <summary>
        /// Stays null until something assigns the output path.
        /// </summary>
        public string SavedFileSource { get => savedFileSource; set => Set(ref savedFileSource, value); }
    }
}
