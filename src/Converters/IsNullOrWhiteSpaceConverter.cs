/*
 * Returns true for null or blank strings and false for any other value, flipped when Inverted is
 * set; it converts one way only.
 */
using System;
using System.Windows.Data;
using System.ComponentModel;

namespace Quest.Tuning.Common.Presentation.Converters
{
    public class IsNullOrWhiteSpaceConverter : IValueConverter
    {
        bool FInverted = false;
        [Description(@"Invert the return data. Invert Convert => [Null] to False")]
        [DefaultValue(false)]
        public bool Inverted
        {
            get { return FInverted; }
            set { FInverted = value; }
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool ret = false;
            // Null counts as blank and a non-string value stays false, e.g. " " gives true and 5
            // gives false before inversion.
            if (value == null) ret = true;

            if (value is string) ret = string.IsNullOrWhiteSpace(value.ToString());
            if (Inverted) ret = !ret;
            return ret;
        }
      
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException("This convert cannot support convert back.");
        }

        #endregion
    }
}
