/*
 * Attached properties that set a FrameworkElement's Width to the product of two attached values,
 * Width and Percent. A change to either value recomputes Width using the current value of the
 * other. For example, Width 400 with Percent 0.5 gives an element width of 200. Both values
 * default to 0, so the element's width stays 0 until both are set.
 */
using System;
using System.Windows;

namespace FormatFactory.Controls
{
    public static class BorderHelper
    {

        /// <summary>
        /// Defaults to 0 and binds two-way by default. Its change callback writes the product into
        /// the element's own Width, not into this attached value.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.RegisterAttached("Width", typeof(double), typeof(BorderHelper), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnWidthPropertyChanged));

        // 获取宽度
        public static double GetWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(WidthProperty);
        }

        // 设置宽度
        public static void SetWidth(DependencyObject obj, double value)
        {
            obj.SetValue(WidthProperty, value);
        }

        // 在宽度改变时执行
        private static void OnWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            double newValue = (double)e.NewValue;
            // The percent is read when this callback runs. If Percent has not been set yet it is
            // still 0, so the element width becomes 0.
            double percent = GetPercent(d);
            if (d is FrameworkElement fEle)
            {
                fEle.Width = newValue * percent;
            }
        }

        public static readonly DependencyProperty PercentProperty = DependencyProperty.RegisterAttached("Percent", typeof(double), typeof(BorderHelper), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPercentPropertyChanged));

        // 获取百分比
        public static double GetPercent(DependencyObject obj)
        {
            return (double)obj.GetValue(PercentProperty);
        }

        // 设置百分比
        public static void SetPercent(DependencyObject obj, double value)
        {
            obj.SetValue(PercentProperty, value);
        }

        // 在百分比改变时执行
        private static void OnPercentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement fEle)
            {
                // Before the element has loaded, the write is queued at Loaded priority on its
                // dispatcher. GetWidth is read only when the queued action runs, so it uses
                // whatever Width holds at that point.
                if (fEle.IsLoaded)
                {
                    fEle.Width = GetWidth(d) * (double)e.NewValue;
                }
                else
                {
                    fEle.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        fEle.Width = GetWidth(d) * (double)e.NewValue;
                    }), System.Windows.Threading.DispatcherPriority.Loaded, null);
                }

            }
        }
    }



}
