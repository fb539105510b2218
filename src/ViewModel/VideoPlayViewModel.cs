/*
 * Wraps a MediaElement handed in by its window with play, pause and skip commands. IsPlay records
 * whether playback was last started or paused. It starts as true, and a seek resumes play only
 * when it is true.
 */
using FormatFactory.Utility;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Unosquare.FFplayDotNet;
using Unosquare.FFplayDotNet.Core;
using System;

namespace FormatFactory.ViewModel
{
    public class VideoPlayViewModel : ViewModelBase
    {
        private MediaElement mediaElement;

        public MediaElement MediaElement
        {
            get { return mediaElement; }
            set { Set(ref mediaElement, value); }
        }


        public VideoPlayViewModel(MediaElement media)
        {
            this.MediaElement = media;
            // The type is fully qualified because the imported CommandWpf namespace also defines a
            // RelayCommand.
            PlayCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.PlayCommandExcuted);
            PauseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.PauseCommandExcuted);
            ForewardCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.ForewardCommandExcuted);
            BackCommand = new GalaSoft.MvvmLight.Command.RelayCommand(this.BackCommandExcuted);
        }

        private void ForewardCommandExcuted()
        {
            // Skips forward 10 s, clamped to NaturalDuration. Example: 1:55 in a 2:00 video jumps
            // to 2:00 rather than 2:05.
            if (MediaElement.Position+TimeSpan.FromSeconds(10)>MediaElement.NaturalDuration.TimeSpan)
            {
                MediaElement.Position = MediaElement.NaturalDuration.TimeSpan;
            }
            else
            {
                MediaElement.Position += TimeSpan.FromSeconds(10);
            }
            // Setting Position alone does not restart playback. Play is called again only if the
            // user had not paused.
            if (isPlay)
            {
                this.MediaElement.Play();
            }
        }

        private void BackCommandExcuted()
        {
            // Skips back 30 s, clamped at zero. Example: 0:20 becomes 0:00 rather than a negative
            // time.
            if ((MediaElement.Position- TimeSpan.FromSeconds(30)).TotalSeconds<0)
            {
                MediaElement.Position = TimeSpan.Zero;
            }
            else
            {
                MediaElement.Position -= TimeSpan.FromSeconds(30);
            }
            if (isPlay)
            {
                this.MediaElement.Play();
            }
            
        }

        private void PauseCommandExcuted()
        {
            this.MediaElement.Pause();
            // Clearing the flag stops later seeks from resuming playback.
            IsPlay = false;
        }

        private void PlayCommandExcuted()
        {
            this.MediaElement.Play();
            IsPlay = true;
        }

        public GalaSoft.MvvmLight.Command.RelayCommand PlayCommand { get; private set; }

        public GalaSoft.MvvmLight.Command.RelayCommand PauseCommand { get; private set; }

        public GalaSoft.MvvmLight.Command.RelayCommand ForewardCommand { get; private set; }

        public GalaSoft.MvvmLight.Command.RelayCommand BackCommand { get; private set; }

        /// <summary>
        /// Starts as true, so a seek before any Play or Pause command still resumes playback.
        /// </summary>
        private bool isPlay = true;

        public bool IsPlay
        {
            get { return isPlay; }
            set { Set(ref isPlay, value); }
        }


    }
}
