/*
 * Converts a size to that size minus the offset from the SizeConverterHelper passed as the binding
 * parameter, and hands the result to the helper's AutoScroll as a side effect of converting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Data;
using System.Windows.Threading;

namespace Quest.Tuning.Common.Presentation.FrameworkControls
{
    public class ScollViewerSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            double width = 0;
            SizeConverterHelper helper = parameter as SizeConverterHelper;
            // Without a value or a helper parameter it returns 0 and AutoScroll is not called.
            if (value != null && helper != null)
            {
                width = (double)value - helper.GetOffsetSize();
                helper.AutoScroll(width);
            }
            return width;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
