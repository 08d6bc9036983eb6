/*
 * Maps a CLR Type to the DevExpress UnboundColumnType used for unbound grid columns; it converts
 * one way only.
 */
using System;
using System.Windows.Data;
using DevExpress.Data;

namespace Quest.Tuning.Common.Presentation.Converters
{
    public class TypeToUnboundTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // String is the fallback for non-Type values and any type not listed below, including
            // nullable forms such as int?, because each test is exact type equality.
            UnboundColumnType ret = UnboundColumnType.String;
            if (value != null && value is Type)
            {
                Type type = (Type)value;
                if (type.Equals(typeof(System.String)))
                {
                    ret = UnboundColumnType.String;
                }
                else if (type.Equals(typeof(System.Int32)))
                {
                    ret = UnboundColumnType.Integer;
                }
                else if (type.Equals(typeof(System.Double)))
                {
                    // Double is reported as Decimal; Int32 is the only integer type recognized, so
                    // Int64 falls back to String.
                    ret = UnboundColumnType.Decimal;
                }
                else if (type.Equals(typeof(System.DateTime)))
                {
                    ret = UnboundColumnType.DateTime;
                }
                else if (type.Equals(typeof(System.Boolean)))
                {
                    ret = UnboundColumnType.Boolean;
                }
                else if (type.Equals(typeof(System.Object)))
                {
                    ret = UnboundColumnType.Object;
                }
            }
            return ret;
        }
       
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
      

        #endregion
    }
}
