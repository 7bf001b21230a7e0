// Stand-in for TelneVia.Usb.Extensions of the maker's TelneVia.Usb library (not available anywhere).
// The chip's data is big-endian: the most significant byte comes first.
using System;
using System.Linq;

namespace TelneVia.Usb
{
    public static class Extensions
    {
        /// <summary>
        /// Reads a big-endian 32 bit value at the given byte index.
        /// </summary>
        public static uint ToUInt32(this byte[] data, int index = 0)
        {
            return (uint)ReadValue(data, index, 4, true);
        }

        /// <summary>
        /// Reads a big-endian 16 bit value at the given byte index.
        /// </summary>
        public static ushort ToUInt16(this byte[] data, int index = 0)
        {
            return (ushort)ReadValue(data, index, 2, true);
        }

        /// <summary>
        /// Reads an enum value of the size of its underlying type at the given byte index.
        /// </summary>
        public static T ToEnum<T>(this byte[] data, int index = 0, bool bigEndian = true) where T : struct, Enum
        {
            var size = System.Runtime.InteropServices.Marshal.SizeOf(Enum.GetUnderlyingType(typeof(T)));
            return (T)Enum.ToObject(typeof(T), ReadValue(data, index, size, bigEndian));
        }

        /// <summary>
        /// Clears every bit that no member of the flags enum names.
        /// </summary>
        public static T ClearUnusedFlags<T>(this T value) where T : struct, Enum
        {
            ulong used = 0;
            foreach (var item in Enum.GetValues(typeof(T)))
            {
                used |= Convert.ToUInt64(item);
            }
            return (T)Enum.ToObject(typeof(T), Convert.ToUInt64(value) & used);
        }

        /// <summary>
        /// Returns the bits msb..lsb of the value, shifted down to bit 0.
        /// </summary>
        public static uint GetBitRange(this uint value, int msb, int lsb)
        {
            var width = msb - lsb + 1;
            var mask = width >= 32 ? uint.MaxValue : (1u << width) - 1;
            return (value >> lsb) & mask;
        }

        /// <summary>
        /// Writes the value big-endian into the data at the given byte index.
        /// </summary>
        /// <returns>the number of bytes written</returns>
        public static int InsertBytes(this byte[] data, object value, int index)
        {
            byte[] bytes;
            if (value is byte[] array)
            {
                bytes = array;
            }
            else
            {
                var number = value is Enum ? Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())) : value;
                var size = System.Runtime.InteropServices.Marshal.SizeOf(number.GetType());
                var raw = Convert.ToUInt64(number is int i ? unchecked((uint)i) : number);
                bytes = Enumerable.Range(0, size).Select(b => (byte)(raw >> (8 * (size - 1 - b)))).ToArray();
            }
            Array.Copy(bytes, 0, data, index, bytes.Length);
            return bytes.Length;
        }

        private static ulong ReadValue(byte[] data, int index, int size, bool bigEndian)
        {
            ulong value = 0;
            for (int b = 0; b < size; b++)
            {
                value = (value << 8) | data[bigEndian ? index + b : index + size - 1 - b];
            }
            return value;
        }
    }
}
