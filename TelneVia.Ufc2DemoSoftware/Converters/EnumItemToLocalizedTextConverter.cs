/*
 * Turns any non-null value into localized text by building a lookup key from its type name and
 * value. Null leaves the target unchanged, and writing back does nothing.
 */
using TelneVia.Common.Localization;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace TelneVia.Ufc2DemoSoftware.Converters;

public class EnumItemToLocalizedTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value != null)
        {
            // Nested types print as Outer+Inner, so '+' becomes '.'. Only the last two name parts
            // are kept, so type A.B.Models.Mode with value Fast gives the key Models.Mode.Fast.
            var valueType = value.GetType().ToString().Replace('+', '.');

            if (valueType.Contains("."))
            {
                string[] splitType = valueType.Split('.');
                if (splitType.Length > 2)
                {
                    valueType = $"{splitType[splitType.Length - 2]}.{splitType.Last()}";
                }
            }

            return LocalizationProvider.Localize($"{valueType}.{value}");
        }

        return Binding.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}
