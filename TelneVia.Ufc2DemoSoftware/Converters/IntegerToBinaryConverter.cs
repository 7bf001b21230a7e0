/*
 * Shows int and uint values as binary digits without padding: 5 gives "101", and a negative int
 * gives its full 32-bit two's-complement form. Null gives an empty string, other values pass
 * through unchanged, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TelneVia.Ufc2DemoSoftware.Converters;

public class IntegerToBinaryConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return string.Empty;
        }

        if (value is int intValue)
        {
            return System.Convert.ToString(intValue, 2);
        }

        if (value is uint uintValue)
        {
            return System.Convert.ToString(uintValue, 2);
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
