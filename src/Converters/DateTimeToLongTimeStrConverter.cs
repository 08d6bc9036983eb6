/*
 * Shows a DateTime as text in the general G format (short date with long time) and parses text
 * back, using DateTime.MinValue as the empty value in both directions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Quest.Tuning.Common.Presentation.Converters
{
    public class DateTimeToLongTimeStrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DateTime)
            {
                DateTime convertedValue = (DateTime)value;
                if(convertedValue == DateTime.MinValue)
                    return string.Empty;
                // ToString without a provider formats with the current thread culture, not the
                // culture argument.
                return convertedValue.ToString(@"G");
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null) {
                DateTime result = new DateTime();
                // On a failed parse TryParse sets result to DateTime.MinValue, so bad text and
                // null both come back as MinValue.
                DateTime.TryParse(value.ToString(), out result);
                return result;
            }
            return DateTime.MinValue;
        }
    }
}
