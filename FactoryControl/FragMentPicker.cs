using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace FactoryControl
{
    /// <summary>
    /// Picks a range of seconds between 0 and Maximum with two thumbs on one track: the left one
    /// sets BeginValue, the right one EndValue, and each raises its ValueChanged event as it moves.
    /// </summary>
    public class FragMentPicker : Grid
    {
        /// <summary>
        /// Thumb width in pixels. The track is this much narrower than the control, so a thumb at
        /// either end stays fully inside it.
        /// </summary>
        private const double ThumbWidth = 10;

        /// <summary>
        /// All three default to 0. With Maximum 0, drags convert to 0 seconds and both thumbs sit
        /// at the left edge.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = Register(nameof(Maximum), FrameworkPropertyMetadataOptions.None);
        /// <summary>
        /// Begin and end bind two-way by default, so a drag writes back to the bound source.
        /// </summary>
        public static readonly DependencyProperty BeginValueProperty = Register(nameof(BeginValue), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault);
        public static readonly DependencyProperty EndValueProperty = Register(nameof(EndValue), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault);

        public static readonly RoutedEvent CustomSliderLeft_ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(CustomSliderLeft_ValueChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FragMentPicker));
        public static readonly RoutedEvent CustomSliderRight_ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(CustomSliderRight_ValueChanged), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(FragMentPicker));

        /// <summary>
        /// Left alignment makes Margin.Left the thumb's pixel position on the track.
        /// </summary>
        private readonly Thumb leftThumb = new Thumb { Width = ThumbWidth, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly Thumb rightThumb = new Thumb { Width = ThumbWidth, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly Border range = new Border { Height = 4, Background = Brushes.DodgerBlue, HorizontalAlignment = HorizontalAlignment.Left };

        public FragMentPicker()
        {
            Height = 24;
            // The gray track is inset by half a thumb, so it runs from the centre of a thumb at 0
            // to the centre of one at Maximum.
            Children.Add(new Border { Height = 4, Background = Brushes.LightGray, Margin = new Thickness(ThumbWidth / 2, 0, ThumbWidth / 2, 0) });
            // Later children draw on top: track, then range, then thumbs, with the right thumb
            // above the left by default.
            Children.Add(range);
            Children.Add(leftThumb);
            Children.Add(rightThumb);
            // Begin stays within 0..EndValue and end within BeginValue..Maximum, so dragging never
            // crosses the thumbs. Values set through bindings are not clamped.
            leftThumb.DragDelta += (sender, e) => BeginValue = Math.Max(0, Math.Min(EndValue, BeginValue + ToSeconds(e.HorizontalChange)));
            rightThumb.DragDelta += (sender, e) => EndValue = Math.Min(Maximum, Math.Max(BeginValue, EndValue + ToSeconds(e.HorizontalChange)));
            // Pixel positions depend on ActualWidth, so a resize must re-place the thumbs.
            SizeChanged += (sender, e) => PlaceThumbs();
        }

        public event RoutedEventHandler CustomSliderLeft_ValueChanged
        {
            add { AddHandler(CustomSliderLeft_ValueChangedEvent, value); }
            remove { RemoveHandler(CustomSliderLeft_ValueChangedEvent, value); }
        }

        public event RoutedEventHandler CustomSliderRight_ValueChanged
        {
            add { AddHandler(CustomSliderRight_ValueChangedEvent, value); }
            remove { RemoveHandler(CustomSliderRight_ValueChangedEvent, value); }
        }

        /// <summary>
        /// Length of the track in seconds.
        /// </summary>
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double BeginValue
        {
            get { return (double)GetValue(BeginValueProperty); }
            set { SetValue(BeginValueProperty, value); }
        }

        public double EndValue
        {
            get { return (double)GetValue(EndValueProperty); }
            set { SetValue(EndValueProperty, value); }
        }

        private static DependencyProperty Register(string name, FrameworkPropertyMetadataOptions options)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(FragMentPicker),
                new FrameworkPropertyMetadata(0d, options, OnValueChanged));
        }

        /// <summary>
        /// Shared by all three properties, and run only when a value actually changes. Every change
        /// re-places the thumbs, but only begin and end raise events, for bound updates as well as
        /// drags.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (FragMentPicker)d;
            picker.PlaceThumbs();
            if (e.Property == BeginValueProperty)
            {
                picker.RaiseEvent(new RoutedEventArgs(CustomSliderLeft_ValueChangedEvent));
            }
            else if (e.Property == EndValueProperty)
            {
                picker.RaiseEvent(new RoutedEventArgs(CustomSliderRight_ValueChangedEvent));
            }
        }

        private double TrackWidth
        {
            // How far a thumb's left edge can travel. For example, ActualWidth 210 gives 200 px,
            // so with Maximum 100 one pixel is 0.5 s.
            get { return Math.Max(0, ActualWidth - ThumbWidth); }
        }

        private double ToSeconds(double pixels)
        {
            // A 20 px drag on a 200 px track with Maximum 100 gives 10 s. Before layout the width
            // is 0 and drags move nothing.
            return TrackWidth > 0 ? pixels / TrackWidth * Maximum : 0;
        }

        private double ToPixels(double seconds)
        {
            // Values above Maximum are drawn at the end. For example, 25 s of 100 on a 200 px
            // track gives a 50 px margin.
            return Maximum > 0 ? Math.Min(seconds, Maximum) / Maximum * TrackWidth : 0;
        }

        private void PlaceThumbs()
        {
            double left = ToPixels(BeginValue);
            double right = ToPixels(EndValue);
            leftThumb.Margin = new Thickness(left, 0, 0, 0);
            rightThumb.Margin = new Thickness(right, 0, 0, 0);
            // The range starts at the left thumb's centre and, being right - left wide, ends at
            // the right thumb's centre.
            range.Margin = new Thickness(left + ThumbWidth / 2, 0, 0, 0);
            range.Width = Math.Max(0, right - left);
            // At the maximum the end thumb cannot move, so the begin thumb is drawn over it.
            SetZIndex(leftThumb, Maximum > 0 && BeginValue >= Maximum ? 1 : 0);
        }
    }
}
