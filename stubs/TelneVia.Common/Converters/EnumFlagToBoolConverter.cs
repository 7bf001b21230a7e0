// Stand-in for TelneVia.Common.Converters.EnumFlagToBoolConverter of the maker's TelneVia.Common library (not available anywhere).
using System;
using System.Globalization;
using System.Windows.Data;
using TelneVia.Common.Utilities;

namespace TelneVia.Common.Converters
{
    /// <summary>
    /// Shows one flag of an enum value as a bool; the ConverterParameter is the flag (an enum value or its name).
    /// </summary>
    public class EnumFlagToBoolConverter : IValueConverter
    {
        private object lastValue;

        /// <summary>
        /// True when the flag is set in the value.
        /// </summary>
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            lastValue = value;
            return EnumFlags.HasFlag(value, parameter);
        }

        /// <summary>
        /// The last converted value with the flag set (true) or cleared (false).
        /// </summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return EnumFlags.WithFlag(lastValue, parameter, value is true);
        }
    }
}
