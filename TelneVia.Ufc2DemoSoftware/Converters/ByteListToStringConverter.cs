/*
 * A multi-value binding converter that uses only the first bound value. When that value is a byte
 * sequence, it applies an optional Skip/Take window and renders the result as space-separated hex
 * pairs. Other input leaves the target unchanged, and converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace TelneVia.Ufc2DemoSoftware.Converters;

public class ByteListToStringConverter : IMultiValueConverter
{
    public int Skip { get; set; }
    public int Take { get; set; }

    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values != null && values.Count() > 0)
        {
            if (values[0] is IEnumerable<byte> listValue)
            {
                // A Skip or Take of zero or less turns that step off. Each step applies only when
                // the sequence is longer than its count, so 10 bytes with Skip 2 and Take 4 give
                // bytes 2 to 5.
                if (Skip > 0 && listValue.Count() > Skip)
                {
                    listValue = listValue.Skip(Skip);
                }

                if (Take > 0 && listValue.Count() > Take)
                {
                    listValue = listValue.Take(Take);
                }

                return BitConverter.ToString(listValue.ToArray()).Replace("-", " ");
            }
        }

        return Binding.DoNothing;
    }

    public object[]? ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
