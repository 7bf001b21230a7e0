using System.Collections.Generic;
using System.IO;
using System.Linq;
using TelneVia.Usb;
using TelneVia.Usb.PicoProg;
using Xunit;
using static TelneVia.Devices.Ufc2.Ufc2;

namespace TelneVia.Devices.Ufc2.Tests
{
    /// <summary>
    /// The device tasks (device manager, configuration load, save and write, device actions, RAM access, register reload,
    /// remote commands), through Ufc2 on the stand-in board as DeviceService calls it.
    /// </summary>
    public class ChipTests
    {
        /// <summary>
        /// Words 0xA0..0xB2, SHR_RCC, SHR_DEBUG of the test configuration: all different, C_PGA_GPIO_SEL (bit 25) set.
        /// </summary>
        internal static readonly uint[] CfgWords = Enumerable.Range(1, 21).Select(i => 0x9E3779B9u * (uint)i | 1u << 25).ToArray();

        /// <summary>
        /// Creates a fresh board and PicoProg per call, unlike the shared device manager, whose
        /// device the tests never change.
        /// </summary>
        internal static Ufc2 NewDevice() => new Ufc2(new PicoProgInterface(new Ufc2EvalBoard()));

        /// <summary>
        /// Builds a legacy .cfg: an "org ROM_ADD_CFG" line, then one EQUAL line per word with its
        /// index as a comment. For example, word 5 gives "EQUAL 0x........\t; [0x05]".
        /// </summary>
        internal static string WriteCfg(uint[] words)
        {
            var path = Path.GetTempFileName();
            File.WriteAllLines(path, words.Select((w, i) => $"EQUAL 0x{w:X8}\t; [0x{i:X2}]").Prepend("org ROM_ADD_CFG"));
            return path;
        }

        /// <summary>
        /// Concatenates each word's byte parameter, giving the byte order that device.Read returns
        /// for the same words.
        /// </summary>
        private static byte[] Bytes(IEnumerable<uint> words) => words.SelectMany(w => ToByteParam(w)).ToArray();

        /// <summary>
        /// Reads one RAM word: four bytes from the word address, which the board sends most
        /// significant first and ToUInt32 decodes big-endian.
        /// </summary>
        private static uint Ram(Ufc2 device, ushort address) => device.Read(address, 4).ToUInt32();

        /// <summary>
        /// The 21 words of a .cfg as the device holds them.
        /// </summary>
        private static uint[] Cfg(Ufc2 device)
        {
            var buffer = device.ConfigurationRegister.buffer;
            // Buffer words 0xA0 to 0xB2 (19 words) come first, then SHR_RCC and SHR_DEBUG: 21
            // words in the order of CfgWords.
            return Enumerable.Range(0xA0, 19).Select(a => buffer.Get((ushort)a))
                .Append(buffer.Get(SpecialRegisterAddress.SHR_RCC)).Append(buffer.Get(SpecialRegisterAddress.SHR_DEBUG)).ToArray();
        }

        [Fact]
        public void SharedDeviceManagerHoldsTheBoardAsUfc2()
        {
            var manager = Ufc2.SharedDeviceManager;
            manager.AutoRemoveZombies = true;
            var device = Assert.Single(manager.Devices);
            Assert.Equal(ChipType.TelneViaUfc2_Asic, device.ChipType);
            // With a board present there is no dummy to replace, so the device already held is
            // returned.
            Assert.Same(device, manager.TryReplaceDummy());
            // 0FC2 is the Device_ID that the board keeps at RAM word 0xFF.
            Assert.Equal("0FC2_" + device.PicoProgInterface.SerialNumber, device.Serial);
        }

        [Fact]
        public void LoadConfigFillsRegisterPropertiesAndBuffer()
        {
            var device = NewDevice();
            device.LoadConfig(WriteCfg(CfgWords));
            var registers = device.ConfigurationRegister;
            Assert.Equal(CfgWords, Cfg(device));
            Assert.Equal(CfgWords.Take(19), registers.UiData.Select(u => u.Value));
            Assert.Equal(CfgWords[5].GetBitRange(11, 0), registers.C_MCYCLE_TIME);
            // Only bits 7 and 6 of word 0xB0 count for this flag property; bits 5 to 0 are the
            // C_TOF_HIT_NO field.
            Assert.Equal((UltrasonicHitControlFlags)(CfgWords[16] & 0xC0), registers.CR_USM_HIT_CTRL);
            Assert.Equal(CfgWords[18].GetBitRange(31, 16), registers.C_USM_MASK_HR_WIN_DN);
            Assert.True(device.ConfigurationDirty);
            // The special registers keep only the bits that their flag enums name, so the expected
            // value drops the rest first.
            Assert.Equal(((DebugAndTestRegisterFlags)CfgWords[19]).ClearUnusedFlags(), device.SpecialRegister.SHR_RCC);
            Assert.Equal(((DebugAndTestRegister1Flags)CfgWords[20]).ClearUnusedFlags(), device.SpecialRegister.SHR_DEBUG);

            // one byte written into the buffer: the least significant byte of CR_MCT (0xA5)
            registers.buffer.SetByte(0x5A, 0xA5 * 4 + 3);
            // Byte 0xA5 * 4 + 3 = 663 is the last byte of word 0xA5 in big-endian order.
            // C_MCYCLE_TIME (bits 11 to 0) therefore keeps bits 11 to 8 from the file and takes
            // 0x5A below them.
            Assert.Equal(CfgWords[5] & 0xF00u | 0x5A, registers.C_MCYCLE_TIME);
        }

        [Fact]
        public void SavedConfigLoadsBackWithTheSameWords()
        {
            var device = NewDevice();
            device.LoadConfig(WriteCfg(CfgWords));
            var path = Path.GetTempFileName();
            device.SaveConfigAsLegacyCfg(path);
            var copy = NewDevice();
            copy.LoadConfig(path);
            // A saved and reloaded file must give back all 21 words, the special registers
            // included.
            Assert.Equal(CfgWords, Cfg(copy));
        }

        [Fact]
        public void WriteConfigLandsInChipRamAndClearsDirty()
        {
            var device = NewDevice();
            device.LoadConfig(WriteCfg(CfgWords));
            device.WriteConfig();
            Assert.False(device.ConfigurationDirty);
            // a number, an enum and a flag, as the configuration pages of the main window set them
            device.ConfigurationRegister.C_TOF_HIT_NO = 7;
            Assert.True(device.ConfigurationDirty);
            device.ConfigurationRegister.FBGMainControl_C_FSPLITWID = C_FSPLITWID.Fire_Burst_Split_Width_5;
            device.ConfigurationRegister.CR_FRU_IFH ^= InterruptHandlingFlags.C_IRQ_EN_TSC_TMO;
            device.WriteConfig();
            Assert.False(device.ConfigurationDirty);
            // 76 bytes are the 19 configuration words 0xA0 to 0xB2.
            Assert.Equal(Bytes(Cfg(device).Take(19)), device.Read(0xA0, 76));
            // C_TOF_HIT_NO = 7 replaces bits 5 to 0 of word 0xB0 and leaves the other bits as
            // loaded.
            Assert.Equal(CfgWords[16] & ~0x3Fu | 7, Ram(device, 0xB0));
            // Split width 5 ends up as the value 5 in bits 21 to 19 of word 0xAB.
            Assert.Equal(CfgWords[11] & ~(7u << 19) | 5u << 19, Ram(device, 0xAB));
            // Toggling C_IRQ_EN_TSC_TMO flips bit 6 (0x40) of word 0xA0.
            Assert.Equal(CfgWords[0] ^ 0x40u, Ram(device, 0xA0));
        }

        [Fact]
        public void BaseParamsErrorFlagClearAndSystemReset()
        {
            var device = NewDevice();
            device.LoadConfig(WriteCfg(CfgWords));
            device.WriteConfig();

            // as DeviceService.UpdateDeviceBaseParams
            var anaCtrl1 = device.ReadAndChange_CR_USM_ANA_CTRL1();
            Assert.Equal(CfgWords[13], anaCtrl1);
            // The returned word is the loaded word 0xAD, while RAM now holds it with
            // C_PGA_GPIO_SEL cleared. Bit 25 is set in every CfgWords entry, so the difference
            // shows.
            Assert.Equal(CfgWords[13] & ~(uint)AnalogControlFlags.C_PGA_GPIO_SEL, Ram(device, 0xAD));
            device.Invoke(MeasureModeControlParams.MeasurementControlClear, 100);
            device.Invoke(CycleTaskRequestParams.OpCycleCounterReset, 100);
            device.Invoke(CycleTaskRequestParams.OpCycleStart, 100);
            Assert.Equal(ChipType.TelneViaUfc2_Asic, GetChipType(device.PicoProgInterface));
            // The board's supply count 824 gives 824 * 2.93 * 1.4 / 1024, about 3.30 V, and
            // 32,000,000 clock counts give 4 MHz.
            Assert.Equal(3.30, device.DemonstratorBoardSupplyRead(), 2);
            Assert.Equal(4, device.HSClockFrequency());
            device.Invoke(MeasureModeControlParams.None, 100);
            device.ReWriteOriginalContent_CR_USM_ANA_CTRL1(anaCtrl1);
            // Restoring writes the original word back, so RAM matches the file again.
            Assert.Equal(CfgWords[13], Ram(device, 0xAD));
            device.GuessHCO();
            Assert.Equal(4, device.GuessedHSOFrequnecy);

            // clear error flag
            device.Invoke(CycleTaskRequestParams.EC_HCC_REQ, 100);
            device.FlaggedError = SimpleStatus.Error;
            device.ClearSystemStatusErrorFlag();
            device.Invoke(FlagRegisterReadParams.ReadAll, 100);
            // The HCC request had set frontend status and interrupt flags on the board; after the
            // clear, a full read must find both registers zero.
            Assert.Equal(0, (int)device.InterruptFlagsRegister | (int)device.FrontendStatusFlagsRegister);
            Assert.Equal(SimpleStatus.None, device.FlaggedError);

            device.SystemReset();
            // A system reset makes the board zero words 0xA0 to 0xB2, so all 76 bytes read back as
            // zero, and the device reports its configuration as dirty.
            Assert.Equal(new byte[76], device.Read(0xA0, 76));
            Assert.True(device.SystemResetDone);
            Assert.True(device.ConfigurationDirty);
        }

        [Fact]
        public void RamWordWrittenIsReadBack()
        {
            var device = NewDevice();
            device.Write(0x20, ToByteParam(0x12345678u));
            Assert.Equal(0x12345678u, device.Read(0x20, 4).ToUInt32());
        }

        [Fact]
        public void ReloadRamRegistersAndCopyThemToTheUi()
        {
            var device = NewDevice();
            device.Write(0xA0, Bytes(CfgWords.Take(19)));
            var ram = new ConfigurationRegisterMemory(device, new MemoryDataBuffer(0xFF));
            // Reload reads the words written straight into chip RAM. C_ZCD_LVL is bits 29 to 20 of
            // word 0xAA.
            ram.Reload();
            Assert.Equal(CfgWords[10].GetBitRange(29, 20), ram.C_ZCD_LVL);

            // a register memory made over a buffer that holds words keeps them
            var copy = new ConfigurationRegisterMemory(device, ram.buffer);
            Assert.Equal(CfgWords.Take(19), Enumerable.Range(0xA0, 19).Select(a => copy.buffer.Get((ushort)a)));
            Assert.Equal(CfgWords.Take(19), copy.UiData.Select(u => u.Value));

            // as UiRamRegisterPair.CopyFromRamToUi
            ram.GetType().GetMethods().Where(m => m.Name == "CopyDataFromThisTo")
                .First(m => m.GetParameters()[0].ParameterType == ram.GetType()).Invoke(ram, new object[] { device.ConfigurationRegister });
            // The reflection call picks the CopyDataFromThisTo overload whose first parameter has
            // the memory's own type, and copies the RAM words into the device's configuration
            // register.
            Assert.Equal(CfgWords.Take(19), Cfg(device).Take(19));
            Assert.Equal(ram.C_ZCD_LVL, device.ConfigurationRegister.C_ZCD_LVL);
        }

        [Fact]
        public void RemoteCommandsChangeTheBoardAndFlagProperties()
        {
            var device = NewDevice();
            device.Invoke(CycleTaskRequestParams.TemperatureMeasureRequest, 100);
            device.Invoke(FlagRegisterReadParams.ReadAll, 100);
            // The board ORs in the frontend flag of each requested cycle task. Any cycle task bit
            // in 0xFC also sets F_IS_MC_SQC_DONE.
            Assert.Equal(FrontendStatusFlags.F_FS_TM_UPD, device.FrontendStatusFlagsRegister);
            Assert.Equal(InterruptFlags.F_IS_MC_SQC_DONE, device.InterruptFlagsRegister);

            device.Invoke(FlagRegisterClearParams.ClearFrontendNotification, 100);
            device.Invoke(FlagRegisterClearParams.None, 100);
            device.Invoke(ServiceTaskRequestParams.Default, 100);
            device.InvokeFrontendStatus(FlagRegisterReadParams.ReadFrontendStatus, 100);
            device.InvokeInterruptStatus(FlagRegisterReadParams.ReadInterruptStatusRegister, 100);
            Assert.Equal(0, (int)device.FrontendStatusFlagsRegister);
            // The clear empties frontend status only; the interrupt flags stay, and the service
            // task request adds F_IS_STASK_DONE to them.
            Assert.Equal(InterruptFlags.F_IS_MC_SQC_DONE | InterruptFlags.F_IS_STASK_DONE, device.InterruptFlagsRegister);

            // measure mode on as the Remote Commands window, then read system status
            var changed = new List<string>();
            device.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            device.Invoke(MeasureModeControlParams.MainTriggerEnableOn | MeasureModeControlParams.FrontendReceiverEnableOn
                | MeasureModeControlParams.FrontendPztEnableOn | MeasureModeControlParams.EC_MCT_HALT, 100);
            // With measure mode enabled and the halt bit given, the board sets its main state and
            // halt bits in system status and its cycle state bit in communication status.
            Assert.Equal(SystemStatusFlags.MeasureModeControlSet | SystemStatusFlags.MeasureModeControlMask, device.ReloadSystemStatus());
            Assert.Equal(device.SystemStatusFlagsRegister, device.Status);
            Assert.Contains(nameof(device.Status), changed);
            device.InvokeCommunicationStatus(FlagRegisterReadParams.ReadCommunicationStatusRegister, 100);
            Assert.Equal(CommunicationStatusFlags.F_CS_MCYCLE_STATE, device.CommunicationStatusRegister);

            // raw remote command without parameter: measure mode off
            device.Invoke(RemoteCommand.RC_MM_CTRL, null, 100);
            device.InvokeSystemStatus(FlagRegisterReadParams.ReadFullSystemStatus, 100);
            Assert.Equal(0, (int)device.Status);
        }
    }
}
