/*
 * Renders an enum value as a zero-padded binary string, grouped in fours and prefixed with "b ".
 * Null or non-enum values give an empty string, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Data;

namespace TelneVia.Ufc2DemoSoftware.Converters;

public class EnumToBinaryConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value == null)
        {
            return string.Empty;
        }

        Type enumType = value.GetType();
        if (!enumType.IsEnum)
        {
            return string.Empty;
        }

        Type underlyingType = Enum.GetUnderlyingType(enumType);

        ulong numericValue = System.Convert.ToUInt64(System.Convert.ChangeType(value, underlyingType));

        // The width follows the underlying type: 8 digits for byte, 16 for ushort, and otherwise
        // its size in bits with a minimum of 8. An int-based enum therefore shows 32 digits.
        int bitLength = underlyingType == typeof(ushort) ? 16 : (underlyingType == typeof(byte) ? 8 : Math.Max(8, System.Runtime.InteropServices.Marshal.SizeOf(underlyingType) * 8));

        string binaryString = System.Convert.ToString((long)numericValue, 2).PadLeft(bitLength, '0');
        // Digits are grouped from the left in fours. A byte-based value 5 becomes 00000101, then
        // "0000 0101", and is returned as "b 0000 0101".
        string formattedBinaryString = string.Join(" ", Regex.Matches(binaryString, ".{1,4}").Cast<Match>().Select(m => m.Value));

        return $"b {formattedBinaryString}";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
