// Stand-in for Unosquare.FFplayDotNet, a player control over FFmpeg that no registry here serves:
// a plain player with the members FormatFactory calls, playing through WPF's own MediaElement.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Unosquare.FFplayDotNet.Core;

namespace Unosquare.FFplayDotNet
{
    /// <summary>
    /// Plays Source, reports its position while playing and, while IsPreView is set, pauses at
    /// PreViewPausePosition.
    /// </summary>
    public class MediaElement : Border
    {
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(nameof(Position), typeof(TimeSpan), typeof(MediaElement),
            new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((MediaElement)d).Seek((TimeSpan)e.NewValue)));

        public static readonly DependencyProperty NaturalDurationProperty = DependencyProperty.Register(nameof(NaturalDuration), typeof(Duration), typeof(MediaElement),
            new PropertyMetadata(Duration.Automatic));

        /// <summary>
        /// Because playback goes through WPF's MediaElement, a clip opens only if Windows has a
        /// codec for it, whereas the FFmpeg-based library decodes with FFmpeg itself; some of the
        /// formats the playlist accepts may therefore fail to open in this stub.
        /// </summary>
        private readonly System.Windows.Controls.MediaElement player = new System.Windows.Controls.MediaElement
        {
            LoadedBehavior = MediaState.Manual,
            UnloadedBehavior = MediaState.Manual
        };
        private readonly DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        private bool reporting;

        public MediaElement()
        {
            Child = player;
            player.MediaOpened += (sender, e) =>
            {
                NaturalDuration = player.NaturalDuration;
                MediaOpened?.Invoke(this, e);
            };
            player.MediaEnded += (sender, e) =>
            {
                // Parked at the end: Position equals NaturalDuration.
                Pause();
                Report(NaturalDuration.HasTimeSpan ? NaturalDuration.TimeSpan : player.Position);
                MediaEnded?.Invoke(this, e);
            };
            timer.Tick += (sender, e) =>
            {
                Report(player.Position);
                if (IsPreView && Position >= PreViewPausePosition)
                {
                    IsPreView = false;
                    Pause();
                }
            };
        }

        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaEnded;
        public event EventHandler<PositionChangedEventArgs> PositionChanged;

        /// <summary>
        /// Play: a newly set Source starts playing at once.
        /// </summary>
        public MediaState LoadedBehavior { get; set; } = MediaState.Manual;

        public MediaState MediaState { get; private set; } = MediaState.Close;

        public bool IsPreView { get; set; }

        public TimeSpan PreViewPausePosition { get; set; }

        public Uri Source
        {
            get { return player.Source; }
            set
            {
                // Cleared first, so that setting the same clip again opens it again; a new clip ends the preview.
                IsPreView = false;
                player.Source = null;
                player.Source = value;
                if (LoadedBehavior == MediaState.Play)
                {
                    Play();
                }
            }
        }

        /// <summary>
        /// Where playback is; setting it seeks.
        /// </summary>
        public TimeSpan Position
        {
            get { return (TimeSpan)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public Duration NaturalDuration
        {
            get { return (Duration)GetValue(NaturalDurationProperty); }
            private set { SetValue(NaturalDurationProperty, value); }
        }

        public void Play()
        {
            player.Play();
            MediaState = MediaState.Play;
            timer.Start();
        }

        public void Pause()
        {
            player.Pause();
            MediaState = MediaState.Pause;
            timer.Stop();
        }

        public void Stop()
        {
            player.Stop();
            MediaState = MediaState.Stop;
            timer.Stop();
            Report(TimeSpan.Zero);
        }

        public void Close(object parameter = null)
        {
            player.Close();
            MediaState = MediaState.Close;
            timer.Stop();
        }

        private void Seek(TimeSpan position)
        {
            if (!reporting)
            {
                player.Position = position;
            }
        }

        private void Report(TimeSpan position)
        {
            reporting = true;
            Position = position;
            reporting = false;
            PositionChanged?.Invoke(this, new PositionChangedEventArgs(position));
        }
    }
}
