using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace FormatFactory.ViewModel.Common
{
    /// <summary>
    /// A TimeSpan, or a Duration (0 while unknown), as seconds for sliders; back as a TimeSpan.
    /// </summary>
    public class SecondsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Duration duration)
            {
                return duration.HasTimeSpan ? duration.TimeSpan.TotalSeconds : 0d;
            }
            return value is TimeSpan time ? time.TotalSeconds : 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return TimeSpan.FromSeconds((double)value);
        }
    }

    /// <summary>
    /// Hands several bound values on as one object[], as command parameter.
    /// </summary>
    public class ValuesConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// true as false and false as true, for the second of two radio buttons.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value as bool? ?? false);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }
    }
}
