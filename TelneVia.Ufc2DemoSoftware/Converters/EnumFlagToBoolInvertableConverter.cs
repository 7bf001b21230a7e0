/*
 * Adds an Invert switch to the shared enum-flag-to-bool converter. The base result is negated on
 * the way to the view, and an incoming bool is negated before the base converts it back, so both
 * directions agree.
 */
using System;
using System.Globalization;
using System.Text;
using TelneVia.Common.Converters;

namespace TelneVia.Ufc2DemoSoftware.Converters;

public class EnumFlagToBoolInvertableConverter : EnumFlagToBoolConverter
{
    public bool Invert { get; set; }

    public override object Convert(object value, Type targetType, object flag, CultureInfo culture)
    {
        var ret = (bool)base.Convert(value, targetType, flag, culture);
        return Invert ? !ret : ret;
    }

    public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return base.ConvertBack(Invert && value is bool b ? !b : value, targetType, parameter, culture);
    }
}
