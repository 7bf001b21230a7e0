// Part of the stand-in for the maker's TelneVia.Common library (not available anywhere): the flag arithmetic of its enum flag controls.
using System;

namespace TelneVia.Common.Utilities
{
    /// <summary>
    /// Tests, sets and clears one flag of a boxed enum value; the flag is an enum value or its name.
    /// </summary>
    internal static class EnumFlags
    {
        public static bool HasFlag(object value, object flag)
        {
            return value is Enum enumValue && flag != null && enumValue.HasFlag(ToFlag(value.GetType(), flag));
        }

        /// <summary>
        /// The value with the flag set (<paramref name="set"/> true) or cleared.
        /// </summary>
        public static object WithFlag(object value, object flag, bool set)
        {
            ulong bits = Convert.ToUInt64(value);
            ulong flagBits = Convert.ToUInt64(ToFlag(value.GetType(), flag));
            return Enum.ToObject(value.GetType(), set ? bits | flagBits : bits & ~flagBits);
        }

        private static Enum ToFlag(Type enumType, object flag)
        {
            return (Enum)(flag is string name ? Enum.Parse(enumType, name) : Enum.ToObject(enumType, flag));
        }
    }
}
