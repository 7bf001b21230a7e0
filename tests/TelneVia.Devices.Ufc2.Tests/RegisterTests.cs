using System.Linq;
using TelneVia.Usb;
using TelneVia.Usb.PicoProg;
using Xunit;
using static TelneVia.Devices.Ufc2.Ufc2;

namespace TelneVia.Devices.Ufc2.Tests
{
    /// <summary>
    /// The rules that the device tasks rest on: register words decoded into and encoded from their properties, .cfg format, chip type.
    /// </summary>
    public class RegisterTests
    {
        /// <summary>
        /// Two patterns that give any two fields of a word different values in at least one of them.
        /// </summary>
        private static readonly uint[] Patterns = { 0x98A1978F, 0x6A3E501D };

        /// <summary>
        /// Decodes a pattern into the word's properties, decodes its inverse, sets the pattern's values back as the UI does:
        /// the word gets the pattern in the bits its properties name (namedBits) and keeps the inverse in the others.
        /// </summary>
        [Theory]
        [InlineData(0xA0, 0x0000007Fu)]
        [InlineData(0xA1, 0x00000FFFu)]
        [InlineData(0xA2, 0x0001FFFFu)]
        [InlineData(0xA3, 0x00000017u)]
        [InlineData(0xA4, 0x00001FFFu)]
        [InlineData(0xA5, 0x0000FFFFu)]
        [InlineData(0xA6, 0x03FF7FFFu)]
        [InlineData(0xA7, 0xFFFFFFFFu)]
        [InlineData(0xA9, 0x07FFFFFFu)]
        [InlineData(0xAA, 0xFFFFFFFFu)]
        [InlineData(0xAB, 0x07FFFFFFu)]
        [InlineData(0xAC, 0x01FFFFFFu)]
        [InlineData(0xAD, 0x0FFFFFFFu)]
        [InlineData(0xAE, 0x7FFFFFFFu)]
        [InlineData(0xAF, 0x0FFFFFFFu)]
        [InlineData(0xB0, 0x0003FFFFu)]
        [InlineData(0xB1, 0xFFFFFFFFu)]
        [InlineData(0xB2, 0xFFFFFFFFu)]
        public void RegisterWordDecodesAndEncodesThroughItsProperties(int address, uint namedBits)
        {
            var registers = ChipTests.NewDevice().ConfigurationRegister;
            // IsDirty and UiData are skipped because they are not fields of a register word.
            var properties = typeof(ConfigurationRegisterMemory).GetProperties()
                .Where(p => p.CanWrite && p.Name != nameof(registers.IsDirty) && p.Name != nameof(registers.UiData)).ToArray();
            foreach (var pattern in Patterns)
            {
                registers.buffer.Set(pattern, (ushort)address);
                var decoded = properties.Select(p => p.GetValue(registers)).ToArray();
                // The inverse is loaded before the write-back, so any bit no property writes keeps
                // the inverse and shows up in the compare.
                registers.buffer.Set(~pattern, (ushort)address);
                for (int i = 0; i < properties.Length; i++)
                    properties[i].SetValue(registers, decoded[i]);

                // For 0xA0 (0x7F) and 0x98A1978F: 0x0F from the pattern plus 0x675E6800 from the
                // inverse gives 0x675E680F.
                var expected = pattern & namedBits | ~pattern & ~namedBits;
                Assert.Equal(expected, registers.buffer.Get((ushort)address));
                // UiData holds one entry per word, starting at 0xA0.
                Assert.Equal(expected, registers.UiData[address - 0xA0].Value);
            }
        }

        [Theory]
        [InlineData(20)]
        [InlineData(22)]
        public void ConfigWithoutTwentyOneWordsRaisesWrongFileFormat(int words)
        {
            var device = ChipTests.NewDevice();
            // 20 and 22 sit on either side of the 21 words required.
            var error = Assert.Throws<TelneViaUsbException>(() => device.LoadConfig(ChipTests.WriteCfg(new uint[words])));
            Assert.Equal(TelneViaUsbException.ErrorCode.WrongFileFormat, error.Code);
        }

        [Theory]
        [InlineData(0x00000FC2u, ChipType.TelneViaUfc2_Asic)]
        [InlineData(0xABCD0FC2u, ChipType.TelneViaUfc2_Asic)]
        [InlineData(0x00000FC3u, ChipType.Missing)]
        public void ChipTypeComesFromDeviceIdBits15To0(uint deviceId, ChipType expected)
        {
            var pp = new PicoProgInterface(new Ufc2EvalBoard());
            // Only bits 15..0 count, so 0xABCD0FC2 is still read as the ASIC.
            new Ufc2(pp).Write(0xFF, ToByteParam(deviceId));
            Assert.Equal(expected, GetChipType(pp));
        }
    }
}
