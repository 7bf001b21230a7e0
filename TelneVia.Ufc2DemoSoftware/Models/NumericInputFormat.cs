/*
 * Hexadecimal or decimal entry; the RAM memory view model holds one format each for its address,
 * read and write fields.
 */
using TelneVia.Common.Localization;
using System;

namespace TelneVia.Ufc2DemoSoftware.Models;

public enum NumericInputFormat
{
    Hexadecimal,
    Decimal
}
