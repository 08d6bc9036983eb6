/*
 * Converts a Boolean or nullable Boolean to a Visibility and back, with Inverted flipping the
 * result and Collapse choosing Collapsed rather than Hidden as the invisible value.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.ComponentModel;

namespace Quest.Tuning.Common.Presentation.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        [Description(@"Invert the return data. Invert Convert => True to Invisible. Invert ConvertBack => Visible to False")]
        [DefaultValue(false)]
        public bool Inverted
        {
            get { return FInverted; }
            set { FInverted = value; }
        }

        [DefaultValue(false)]
        [Description(@"Define the invisible value for convert. Default is Visibility.Hidden. Use Visibility.Visible when set Collapse to true.")]
        public bool Collapse
        {
            get { return FInvisibleValue == Visibility.Collapsed; }
            set {
                if (value)
                {
                    FInvisibleValue = Visibility.Collapsed;
                }
                else
                {
                    FInvisibleValue = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Changed only through Collapse: Hidden by default, Collapsed when Collapse is true.
        /// </summary>
        private Visibility FInvisibleValue = Visibility.Hidden;

        bool FInverted = false;
        /// <summary>
        /// Never assigned, so it keeps the enum default, Visibility.Visible.
        /// </summary>
        private readonly Visibility FVisibleValue;

        #region IValueConverter Members

        object IValueConverter.Convert(object value, Type targetType,
                                       object parameter,
                                       System.Globalization.CultureInfo culture)
        {
            // Any value that is not a bool, and a null bool?, counts as false; e.g. with Inverted
            // and Collapse set, false yields Visible and true yields Collapsed.
            bool input = false;
            if (value is bool)
               input = (bool) value;
            else if (value is bool?)
               input = ((bool?) value).GetValueOrDefault();
            if (Inverted)  input = !input;
            if (input)
                return FVisibleValue;
            else
                return FInvisibleValue;
        }

        object IValueConverter.ConvertBack(object value, Type targetType,
                                           object parameter,
                                           System.Globalization.CultureInfo culture)
        {
            bool ret = false;
            Visibility visiable;
            // Parses the value's text as a Visibility name, so both Visibility values and strings
            // such as Visible are accepted; only the visible value maps to true before inversion.
            if (Enum.TryParse(value.ToString(), out visiable) )
            {
                if (visiable == FVisibleValue)
                {
                    ret = true;
                }
                if (Inverted)
                    ret = !ret;
            }
            // Text that does not parse returns false even when Inverted is set.
            return ret;
        }
        #endregion
    }
}
