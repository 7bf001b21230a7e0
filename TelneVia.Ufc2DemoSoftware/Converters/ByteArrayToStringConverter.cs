/*
 * Shows a byte array as space-separated hex pairs, so {0x0A, 0xFF} becomes "0A FF". Any other
 * value leaves the binding target unchanged, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace TelneVia.Ufc2DemoSoftware.Converters;

public class ByteArrayToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is byte[] arrayValue)
        {
            return BitConverter.ToString(arrayValue).Replace("-", " ");
        }

        return Binding.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
