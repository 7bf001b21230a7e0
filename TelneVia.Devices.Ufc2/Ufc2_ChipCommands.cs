/*
 * Drives a UFC-2 chip through the pp interface. Enum parameters are ORed into 16-bit
 * remote-command words that are written or read through pp, and flag-register replies are decoded
 * into the chip's status properties. Configuration moves between a text file of "equal 0x…" lines
 * and the ConfigurationRegister and buffer images, and LoadConfig reads the layout that
 * SaveConfigAsLegacyCfg writes. SetupMeasurement arms the chip's measure cycle, StartMeasurement
 * picks a continuous-read mode from three configuration fields, InternalMeasurementUpdate decodes
 * each block with the parser for that mode, and StopMeasurement halts the chip before closing the
 * read stream.
 */
using TelneVia.Usb;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace TelneVia.Devices.Ufc2
{
    /// <summary>
    /// Represents a UFC-2 time of flight chip.
    /// </summary>
    /// <seealso cref="TelneVia.Usb.Chip" />
    public partial class Ufc2 : Chip
    {
        #region Chip Commands

        /// <summary>
        /// Sends one command word without expecting a reply, then waits sleep through
        /// ts.AccurateSleep. The typed overloads below call this with their RemoteCommand code, so
        /// callers normally pass only the parameter enum.
        /// </summary>
        public void Invoke(object command, object param, int sleep = 0)
        {
            // Unboxing to ushort succeeds only for a boxed ushort or an enum whose underlying type
            // is ushort; any other boxed type throws InvalidCastException here.
            var word = (ushort)command;
            // The parameter bits are ORed into the command code, so both share one 16-bit word and
            // any overlapping bits merge. A null param is taken as 0, which sends the bare
            // command.
            word |= (ushort)(param ?? (ushort)0);
            pp.Write(word, null);
            ts.AccurateSleep(sleep);
        }

        /// <summary>
        /// Same word building as Invoke, but asks pp for len reply bytes and returns them. Unlike
        /// Invoke, it does not substitute 0 for a null param, so a null param fails when it is
        /// unboxed.
        /// </summary>
        public byte[] InvokeR(object command, object param, ushort len)
        {
            var word = (ushort)command;
            word |= (ushort)param;
            return pp.Read(word, null, len);
        }

        /// <summary>
        /// Each typed overload binds its parameter enum to one RemoteCommand code. Because it is
        /// more specific than the object overload, a call such as
        /// Invoke(ResetManagementRequestParams.RC_RM_RESET, 1) resolves here and 1 becomes the
        /// sleep.
        /// </summary>
        public void Invoke(ResetManagementRequestParams param, int sleep = 0)
            => Invoke(RemoteCommand.RC_RM_REQ, param, sleep);

        public void Invoke(FlagRegisterClearParams param, int sleep = 0)
            => Invoke(RemoteCommand.RC_FRU_CLR, param, sleep);


        public void Invoke(MeasureModeControlParams param, int sleep = 0)
            => Invoke(RemoteCommand.RC_MM_CTRL, param, sleep);

        public void Invoke(ServiceTaskRequestParams param, int sleep = 0)
            => Invoke(RemoteCommand.RC_STASK_REQ, param, sleep);

        public void Invoke(CycleTaskRequestParams param, int sleep = 0)
            => Invoke(RemoteCommand.RC_CTASK_REQ, param, sleep);

        /// <summary>
        /// Reads all flag registers in one 6-byte reply and decodes only the ones selected in
        /// param, each from a fixed offset. Registers that are not selected keep their previous
        /// property values.
        /// </summary>
        public void Invoke(FlagRegisterReadParams param, int sleep = 0)
        {
            // Reply layout as decoded below: communication status at byte 0, interrupt flags at
            // byte 1, frontend errors from byte 2, frontend status at byte 4 and system status at
            // byte 5.
            var flag = InvokeR(RemoteCommand.RC_FRU_RD, param, 6);
            if (param.HasFlag(FlagRegisterReadParams.RC_CMF_RD))
            {
                var current = flag.ToEnum<CommunicationStatusFlags>(0, true);
                // ClearUnusedFlags is applied before each register is stored, so the properties
                // hold only the bits that the enum types keep.
                current = current.ClearUnusedFlags();
                CommunicationStatusRegister = current;
            }
            if (param.HasFlag(FlagRegisterReadParams.RC_IF_RD))
            {
                var current = flag.ToEnum<InterruptFlags>(1, true);
                current = current.ClearUnusedFlags();
                InterruptFlagsRegister = current;
            }
            if (param.HasFlag(FlagRegisterReadParams.RC_FES_RD))
            {
                {
                    // The frontend error flags start at offset 2 and are decoded with false as the
                    // last ToEnum argument, unlike the single-byte registers. The next field
                    // begins at offset 4, so this register takes bytes 2 and 3.
                    var current = flag.ToEnum<FrontendErrorFlags>(2, false);
                    current = current.ClearUnusedFlags();
                    FrontendErrorFlagsRegister = current;
                }
                {
                    var current = flag.ToUInt32(0).GetBitRange(15, 12);
                }
            }
            if (param.HasFlag(FlagRegisterReadParams.RC_EF_RD))
            {
                var current = flag.ToEnum<FrontendStatusFlags>(4, true);
                current = current.ClearUnusedFlags();
                FrontendStatusFlagsRegister = current;
            }
            if (param.HasFlag(FlagRegisterReadParams.RC_SSF_RD))
            {
                var current = flag.ToEnum<SystemStatusFlags>(5, true);
                current = current.ClearUnusedFlags();
                SystemStatusFlagsRegister = current;
            }
        }

        /// <summary>
        /// The single-register readers below ask for just the reply length of one register (1 byte,
        /// or 2 for frontend errors) and decode it from offset 0. They therefore treat the reply as
        /// holding only that register, so param is expected to select that register's read flag.
        /// </summary>
        public void InvokeCommunicationStatus(FlagRegisterReadParams param, int sleep = 0)
        {
            var flag = InvokeR(RemoteCommand.RC_FRU_RD, param, 1);
            if (param.HasFlag(FlagRegisterReadParams.RC_CMF_RD))
            {
                var current = flag.ToEnum<CommunicationStatusFlags>(0, true);
                current = current.ClearUnusedFlags();
                CommunicationStatusRegister = current;
            }
        }

        public void InvokeInterruptStatus(FlagRegisterReadParams param, int sleep = 0)
        {
            var flag = InvokeR(RemoteCommand.RC_FRU_RD, param, 1);
            if (param.HasFlag(FlagRegisterReadParams.RC_IF_RD))
            {
                var current = flag.ToEnum<InterruptFlags>(0, true);
                current = current.ClearUnusedFlags();
                InterruptFlagsRegister = current;
            }
        }

        /// <summary>
        /// Reads 2 bytes because the frontend error register is wider than the other status
        /// registers, matching the 2-byte gap at offsets 2 to 3 in the combined read.
        /// </summary>
        public void InvokeFrontendErrorStatus(FlagRegisterReadParams param, int sleep = 0)
        {
            var flag = InvokeR(RemoteCommand.RC_FRU_RD, param, 2);
            if (param.HasFlag(FlagRegisterReadParams.RC_FES_RD))
            {
                {
                    var current = flag.ToEnum<FrontendErrorFlags>(0, true);
                    current = current.ClearUnusedFlags();
                    FrontendErrorFlagsRegister = current;
                }
                {
                    var current = ((uint)flag.ToUInt16(0)).GetBitRange(15, 12);
                }
            }
        }

        public void InvokeFrontendStatus(FlagRegisterReadParams param, int sleep = 0)
        {
            var flag = InvokeR(RemoteCommand.RC_FRU_RD, param, 1);
            if (param.HasFlag(FlagRegisterReadParams.RC_EF_RD))
            {
                var current = flag.ToEnum<FrontendStatusFlags>(0, true);
                current = current.ClearUnusedFlags();
                FrontendStatusFlagsRegister = current;
            }
        }

        public void InvokeSystemStatus(FlagRegisterReadParams param, int sleep = 0)
        {
            var flag = InvokeR(RemoteCommand.RC_FRU_RD, param, 1);
            if (param.HasFlag(FlagRegisterReadParams.RC_SSF_RD))
            {
                var current = flag.ToEnum<SystemStatusFlags>(0, true);
                current = current.ClearUnusedFlags();
                SystemStatusFlagsRegister = current;
            }
        }
        #endregion

        #region Chip Functions

        /// <summary>
        /// Converts a parameter value to bytes with the most significant byte first. It handles
        /// uint and int as 4 bytes, byte as 1 byte, and enums whose underlying type is UInt32 or
        /// Byte. For example, 0x12345678u gives {0x12, 0x34, 0x56, 0x78}. Any other type, including
        /// enums backed by ushort, returns null.
        /// </summary>
        public static byte[] ToByteParam(object o)
        {
            byte[] param = null;
            if (o is uint ui)
            {
                param = BitConverter.GetBytes(ui);
                // BitConverter follows the machine's byte order, so the bytes are reversed on
                // little-endian hosts to get big-endian order on every platform.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(param);
            }
            else if (o is int i)
            {
                param = BitConverter.GetBytes(i);
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(param);
            }
            else if (o is byte @byte)
            {
                param = new byte[] { @byte };
            }
            else if (o is Enum)
            {
                // The enum is dispatched on its underlying type because unboxing it with (uint) or
                // (byte) works only when that cast matches the type it is stored as.
                var typecode = Type.GetTypeCode(Enum.GetUnderlyingType(o.GetType()));
                if (typecode == TypeCode.UInt32)
                {
                    param = BitConverter.GetBytes((uint)o);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(param);
                }
                else if (typecode == TypeCode.Byte)
                {
                    param = new byte[] { (byte)o };
                }
            }


            return param;
        }

        public bool TestChipConnection(object optionalTestObject = null)
        {
            return true;
        }

        /// <summary>
        /// Parses a configuration text file into 21 register values. The first line is skipped as a
        /// header, which matches the "org" line that SaveConfigAsLegacyCfg writes first. Only lines
        /// that start with "equal" after trimming and lower-casing are read.
        /// </summary>
        public void LoadConfig(string path)
        {
            var lines = File.ReadAllLines(path);

            List<uint> array = new List<uint>();
            foreach (var line in lines.Skip(1))
            {
                var tline = line.Trim().ToLower();
                if (tline.IndexOf("equal") == 0)
                {
                    try
                    {
                        //equal    0x00000000    ; [0x00] MR_FRU_IFH CR_FRU_IFH
                        var tVal = tline.Substring(tline.IndexOf("0x") + 2, 8);
                        // Takes the 8 hex digits after the first "0x" on the line. In the saved
                        // layout the value comes before the bracketed address, so "equal
                        // 0x0000ABCD ; [0x0C] …" yields 0xABCD. A line with fewer than 8
                        // characters after "0x" throws ArgumentOutOfRangeException and is skipped.
                        array.Add(Convert.ToUInt32(tVal, 16));
                    }
                    catch (ArgumentOutOfRangeException) { }
                }
            }
            // Exactly 21 values must be present. The first 19 fill the configuration register
            // image, and the last two go to the RCC and DEBUG special registers. Any other count
            // throws WrongFileFormat, and in that case nothing is loaded.
            if (array.Count() == 21)
            {
                // Each value is serialised big-endian, 4 bytes each, so ConfigurationRegister.Read
                // receives 19 × 4 = 76 bytes in file order.
                var data = BitConverter.IsLittleEndian ?
                    array.SelectMany(i => BitConverter.GetBytes(i).Reverse()).ToArray()
                :
                    array.SelectMany(i => BitConverter.GetBytes(i)).ToArray();
                this.ConfigurationRegister.Read(data.Take(4 * 19).ToArray());

                buffer.Set(array[19], SpecialRegisterAddress.SHR_RCC);
                buffer.Set(array[20], SpecialRegisterAddress.SHR_DEBUG);
            }
            else
            {
                throw new TelneViaUsbException(TelneViaUsbException.ErrorCode.WrongFileFormat);
            }
        }

        /// <summary>
        /// Writes the register image in the format LoadConfig reads. The file is a header line
        /// naming the entry and executing assemblies with their versions and an ISO 8601 timestamp,
        /// then one "equal" line per configuration register, then RCC and DEBUG. LoadConfig accepts
        /// the file back only when these lines add up to 21 values.
        /// </summary>
        public void SaveConfigAsLegacyCfg(string path)
        {

            var assembly = Assembly.GetEntryAssembly();
            AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)assembly.GetCustomAttribute(typeof(AssemblyTitleAttribute));
            string projectname = titleAttribute.Title;
            string projectversion = assembly.GetName().Version.ToString();

            var assembly2 = Assembly.GetExecutingAssembly();
            AssemblyTitleAttribute titleAttribute2 = (AssemblyTitleAttribute)assembly2.GetCustomAttribute(typeof(AssemblyTitleAttribute));
            string projectname2 = titleAttribute2.Title;
            string projectversion2 = assembly2.GetName().Version.ToString();

            // Index 5 puts ROM_ADD_CFG after "org". The "o" format gives a round-trip timestamp.
            string content = string.Format("org {5}\t\t; {0}({1}) - {2}({3}) saved on {4}\n", projectname,
                projectversion, projectname2, projectversion2, DateTime.Now.ToString("o"), "ROM_ADD_CFG");
            // Value is written as 8 hex digits with a 0x prefix, and the register address follows
            // it as 2 hex digits. Keeping the value's 0x first on the line is what lets LoadConfig
            // find the value rather than the address.
            string equal = "equal 0x{0}\t; [0x{2}] {1}\n";

            // Distinct drops repeats when several enum names share one value, so each address is
            // written once, under the name that ToString picks for it.
            foreach (ConfigurationRegisterAddress item in Enum.GetValues(typeof(ConfigurationRegisterAddress)).Cast<ConfigurationRegisterAddress>().Distinct())
            {
                content += string.Format(equal, buffer.Get(item).ToString("X8"), item.ToString(),
                    ((ushort)item).ToString("X2"));
            }
            content += string.Format(equal, buffer.Get(SpecialRegisterAddress.SHR_RCC).ToString("X8"), SpecialRegisterAddress.SHR_RCC.ToString(),
                    ((ushort)SpecialRegisterAddress.SHR_RCC).ToString("X2"));
            content += string.Format(equal, buffer.Get(SpecialRegisterAddress.SHR_DEBUG).ToString("X8"), SpecialRegisterAddress.SHR_DEBUG.ToString(),
                    ((ushort)SpecialRegisterAddress.SHR_DEBUG).ToString("X2"));

            System.IO.File.WriteAllText(path, content);
        }

        public void WriteConfig()
        {
            ConfigurationRegister.Commit();
        }

        /// <summary>
        /// Pulses the reset request: it asserts RC_RM_RESET for 1 sleep unit, releases it with
        /// None, then sets measure mode to None and waits 100. The two register images are then
        /// marked dirty, because the chip has just been reset.
        /// </summary>
        public void SystemReset()
        {
            Invoke(ResetManagementRequestParams.RC_RM_RESET, 1);
            Invoke(ResetManagementRequestParams.None);
            Invoke(MeasureModeControlParams.None, 100);

            this.SystemResetDone = true;

            this.ConfigurationRegister.IsDirty = true;
            this.SpecialRegister.IsDirty = true;
        }

        /// <summary>
        /// Reads a 4-byte count at address 9, divides it by 8e6 and caches the result in HSCLKFREQ
        /// for GuessHCO. For example, a count of 160,000,000 gives 20.0.
        /// </summary>
        public double HSClockFrequency()
        {
            var m_CC_NUM = Read(9, 4).ToUInt32(0);

            this.HSCLKFREQ = m_CC_NUM / 8e6;
            return this.HSCLKFREQ;
        }

        /// <summary>
        /// Returns the reciprocal of the guessed oscillator frequency, for example 1/16 = 0.0625.
        /// It returns NaN until GuessHCO has set a positive guess.
        /// </summary>
        public double HSCIdealPeriod
        {
            get
            {
                if (this.GuessedHSOFrequnecy > 0)
                    return 1d / this.GuessedHSOFrequnecy;
                else
                    return double.NaN;
            }
        }

        /// <summary>
        /// Snaps HSCLKFREQ to the nearest of 20, 16, 12, 8 or 4, using thresholds half a unit below
        /// each value. For example, 15.8 gives 16 and 11.6 gives 12. A value of 3.5 or less leaves
        /// the previous guess unchanged, so HSClockFrequency has to run first.
        /// </summary>
        public void GuessHCO()
        {
            if (this.HSCLKFREQ > 19.5)
                this.GuessedHSOFrequnecy = 20;
            else if (this.HSCLKFREQ > 15.5)
                this.GuessedHSOFrequnecy = 16;
            else if (this.HSCLKFREQ > 11.5)
                this.GuessedHSOFrequnecy = 12;
            else if (this.HSCLKFREQ > 7.5)
                this.GuessedHSOFrequnecy = 8;
            else if (HSCLKFREQ > 3.5)
                GuessedHSOFrequnecy = 4;
        }

        public bool ApplyCalibratedClockPeriodToCalculatedDisplayValues
        {
            get;
            set;
        }

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool EnableSimpleFlowCalculation
        {
            get
            {
                return _enableSimpleFlowCalculation;
            }
            set
            {
                _enableSimpleFlowCalculation = value;
                OnPropertyChanged("EnableSimpleFlowCalculation");
            }
        }

        public bool RelativeAmplitudeCalculation { get; set; }

        /// <summary>
        /// Uses the low 16 bits of register 0x08 and scales them by 2.93 × 1.4 / 1024. A raw value
        /// of 1024 gives 4.102. The result is cached in DemonstratorBoardSupply and also returned.
        /// </summary>
        public double DemonstratorBoardSupplyRead()
        {
            var m_SUPPLY_NUM = Read(0x08, 4).ToUInt32(0).GetBitRange(15, 0);

            this.DemonstratorBoardSupply = m_SUPPLY_NUM * 2.93d * 1.4d / 1024d;
            return this.DemonstratorBoardSupply;
        }

        /// <summary>
        /// Exposes EnableBatchCycleMode as a flag value. Only C_USM_MHIT_BATCH is examined when
        /// setting. This setter raises its own notification every time, while the inner property
        /// raises its notification only when the value changes.
        /// </summary>
        public BatchCycleFlags BatchCycleMode
        {
            get
            {
                if (!EnableBatchCycleMode)
                    return BatchCycleFlags.None;
                return BatchCycleFlags.C_USM_MHIT_BATCH;
            }

            set
            {
                EnableBatchCycleMode = value.HasFlag(BatchCycleFlags.C_USM_MHIT_BATCH);
                OnPropertyChanged("BatchCycleMode");
            }
        }

        public bool EnableBatchCycleMode
        {
            get
            {
                return _enableBatchCycleMode;
            }
            set
            {
                // Returns early when the value is unchanged, so the notification and the register
                // write below run only on a real change.
                if (_enableBatchCycleMode == value)
                    return;
                _enableBatchCycleMode = value;
                OnPropertyChanged("EnableBatchCycleMode");
                EnablePPLBatchCycle();
            }
        }

        /// <summary>
        /// Mirrors the batch switch into the configuration register image: bundle_4 when enabled,
        /// bundle_1 when disabled.
        /// </summary>
        public void EnablePPLBatchCycle()
        {
            {
                if (EnableBatchCycleMode)
                    ConfigurationRegister.UltrasonicProcessing_C_USM_MHIT_BATCH = C_USM_MHIT_BATCH.USM_bundle_4;
                else
                    ConfigurationRegister.UltrasonicProcessing_C_USM_MHIT_BATCH = C_USM_MHIT_BATCH.USM_bundle_1;
            }
        }

        /// <summary>
        /// Arms a measurement only when bit 15 of CR_MCT is set on the chip and the host
        /// configuration is not dirty; otherwise it parks measure mode at None and returns false.
        /// The non-short-circuit | evaluates both operands, but the result is the same as ||.
        /// </summary>
        public bool SetupMeasurement(bool force)
        {
            var m_C_MCT_EN = Read((ushort)ConfigurationRegisterAddress.CR_MCT, 4).ToUInt32(0).GetBitRange(15, 15);

            if (m_C_MCT_EN == 0 | this.ConfigurationDirty)
            {
                Invoke(MeasureModeControlParams.None, 100);
                return false;
            }

            // Sets the two clear flags and then releases them with None, pulsing the clear, before
            // starting the measure cycle with a 100 wait.
            Invoke(FlagRegisterClearParams.C_mf_use_blnk | FlagRegisterClearParams.C_mf_use_err);

            Invoke(FlagRegisterClearParams.None);
            Invoke(MeasureModeControlParams.C_MCYCLE_CTRL000, 100);
            return true;
        }

        /// <summary>
        /// Returns true when pp delivered a block. A null block means no data is available yet.
        /// </summary>
        internal bool ContinuousRead(out byte[] data)
        {
            bool result = false;
            data = pp.ContinuousRead();
            if (data != null)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Chooses the PicoProgLite continuous-read mode from three fields read back from the chip:
        /// a nonzero batch field selects batch mode; otherwise a hit count of 0 selects
        /// SingleCycle_1 when the TM rate is 0 and SingleCycle_2 when it is above 0; a hit count
        /// above 0 selects SingleCycle_3. Other interfaces use the generic read mode.
        /// </summary>
        public override int StartMeasurement(bool updateInternal = false, int targetInterval = 1000, bool highAccruacy = false)
        {
            uint m_C_USM_MHIT_BATCH = Read((ushort)ConfigurationRegisterAddress.CR_USM_PROC, 4).ToUInt32(0).GetBitRange(15, 13);
            uint m_C_TOF_HIT_NO = Read((ushort)ConfigurationRegisterAddress.CR_USM_HIT_CTRL, 4).ToUInt32(0).GetBitRange(5, 0);
            uint m_C_TM_RATE = Read((ushort)ConfigurationRegisterAddress.CR_MRG, 4).ToUInt32(0).GetBitRange(25, 16);

            // Clears the latched error at the start of each run; InternalMeasurementUpdate sets it
            // again if an error appears.
            FlaggedError = SimpleStatus.None;

            if (pp is PicoProgLite p)
            {
                if (m_C_USM_MHIT_BATCH != 0)
                    p.EnableReadModeBatchCycle();
                else if (m_C_TOF_HIT_NO == 0 && m_C_TM_RATE == 0)
                    p.EnableReadModeSingleCycle_1();
                else if (m_C_TOF_HIT_NO == 0 && m_C_TM_RATE > 0)
                    p.EnableReadModeSingleCycle_2();
                else if (m_C_TOF_HIT_NO > 0)
                    p.EnableReadModeSingleCycle_3();
                else
                    this.pp.EnableReadMode();
            }
            else
            {
                this.pp.EnableReadMode();
            }

            Logger.Start();

            // Whatever the caller passed, the base class is started with updateInternal and high
            // accuracy on and an interval of 20. That interval of 20 is what the method returns.
            updateInternal = true;
            highAccruacy = true;
            targetInterval = 20;
            base.StartMeasurement(updateInternal, targetInterval, highAccruacy);
            return targetInterval;
        }

        /// <summary>
        /// The chip's measure mode is stopped first so that no new data is produced, then the read
        /// stream is disabled, then the base loop and the logger stop. Debug output is stopped only
        /// on PicoProgLite.
        /// </summary>
        public override void StopMeasurement()
        {
            Invoke(MeasureModeControlParams.None, 100);
            pp.DisableReadMode();
            base.StopMeasurement();
            Logger.Stop();
            if (pp is PicoProgLite p)
                p.StopDebug();
        }

        /// <summary>
        /// Decodes one continuous-read block with the parser that matches the mode chosen in
        /// StartMeasurement, then updates the logger. A block arriving in a mode that has no case
        /// here is not decoded, but it still counts as available.
        /// </summary>
        protected override bool InternalMeasurementUpdate(out double sync)
        {
            bool available = false;
            sync = 0;
            if (ContinuousRead(out byte[] data))
            {
                if (pp is PicoProgLite p)
                {
                    switch (p.ContinuousReadMode)
                    {
                        case PicoProgLite.UFC2ContinuousReadOperationMode.SingleCycle_1:
                            FrontendDataBuffer.Read_PPL_SingleCycle_1(data);
                            break;
                        case PicoProgLite.UFC2ContinuousReadOperationMode.SingleCycle_2:
                            FrontendDataBuffer.Read_PPL_SingleCycle_2(data);
                            break;
                        case PicoProgLite.UFC2ContinuousReadOperationMode.SingleCycle_3:
                            FrontendDataBuffer.Read_PPL_SingleCycle_3(data);
                            break;
                        case PicoProgLite.UFC2ContinuousReadOperationMode.BatchCycle:
                            FrontendDataBuffer.Read_PPL_BatchCycle(data);
                            break;
                        default:
                            break;
                    }

                }
                else
                {
                    FrontendDataBuffer.Read(data);

                }

                Logger.Update();

                // Once ErrorMerged reports Error, FlaggedError stays at Error for the rest of the
                // run, because this method never clears it.
                if (this.ErrorMerged == SimpleStatus.Error)
                {
                    FlaggedError = SimpleStatus.Error;
                }

                available = true;
            }

            return available;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Joins the two serials with an underscore, for example "S1_D7".
        /// </summary>
        public string Serial
        {
            get
            {
                return SensorSerial + "_" + IODeviceSerial;
            }
        }

        public string SensorSerial
        {
            get { return _SensorSerial; }
            internal set
            {
                SetProperty(ref _SensorSerial, value);
            }
        }

        public string IODeviceSerial
        {
            get { return _IODeviceSerial; }
            internal set
            {
                SetProperty(ref _IODeviceSerial, value);
            }
        }

        /// <summary>
        /// True when the interface reports the IODummy type.
        /// </summary>
        public bool IsDummy
        {
            get { return pp.Type == PicoProgInterface.PicoProgInterfaceType.IODummy; }
        }

        public bool CalculatedValue { get { return false; } }

        /// <summary>
        /// Lazy creates a single DeviceManager on first access to Value. The default Lazy mode
        /// makes that first creation thread-safe.
        /// </summary>
        private static readonly Lazy<DeviceManager> _SharedDeviceManager = new Lazy<DeviceManager>(() =>
        {
            return new DeviceManager();
        });

        #endregion Properties


        #region Memory

        public partial class ConfigurationRegisterMemory : Memory
        {
            #region Variable

            /// <summary>
            /// Backing fields for the configuration register image, grouped by register. Flag-set
            /// fields start as None, and the other fields start at their type's default value.
            /// </summary>
            private InterruptHandlingFlags _CR_FRU_IFH = InterruptHandlingFlags.None;
            private ErrorHandlingFlags _CR_FRU_EFH = ErrorHandlingFlags.None;

            private C_GPIO0_MODE _GeneralPurposeControl_C_GPIO0_MODE;
            private C_GPIO1_MODE _GeneralPurposeControl_C_GPIO1_MODE;
            private C_GPIO2_MODE _GeneralPurposeControl_C_GPIO2_MODE;
            private C_GPIO3_MODE _GeneralPurposeControl_C_GPIO3_MODE;
            private uint _C_PRB_SEL;
            private GeneralPurposeControlFlags _CR_GP_CTRL = GeneralPurposeControlFlags.None;

            private C_LDO_RF_RATE _PowerManagement_C_LDO_RF_RATE;
            private PowerManagementFlags _CR_PM = PowerManagementFlags.None;

            private C_USM_PAUSE_TSEL _TaskSequenceControl_C_USM_PAUSE_TSEL;
            private TaskSequenceControlFlags _CR_TSC = TaskSequenceControlFlags.None;
            private C_USM_DIR_MODE _TaskSequenceControl_C_USM_DIR_MODE;
            private C_USM_EDGE_MODE _TaskSequenceControl_C_USM_EDGE_MODE;
            private C_LDO_STUP_TSEL _TaskSequenceControl_C_LDO_STUP_TSEL;
            private C_TM_SQC_MODE _TaskSequenceControl_C_TM_SQC_MODE;

            private uint _C_MCYCLE_TIME;
            private C_MCYCLE_TAIL_SEL _MeasureCycleTimer_C_MCYCLE_TAIL_SEL;
            private MeasureCycleTimerFlags _CR_MCT = MeasureCycleTimerFlags.None;

            private C_USM_RATE _MeasureRateGenerator_C_USM_RATE;
            private C_ZCC_RATE _MeasureRateGenerator_C_ZCC_RATE;
            private C_VCCM_RATE _MeasureRateGenerator_C_VCCM_RATE;
            private C_HCC_RATE _MeasureRateGenerator_C_HCC_RATE;
            private C_FBC_RATE _MeasureRateGenerator_C_FBC_RATE;
            private uint _C_TM_RATE;

            private C_FEP_4M_CLK_DIV _FrontendControl_C_FEP_4M_CLK_DIV;
            private FrontEndControlFlags _CR_FEP_MCTRL = FrontEndControlFlags.None;
            private uint _C_FEP_STUP_TSEL;
            private uint _C_USM_TMO_SEL;
            private C_TM_CYCLE_SEL _FrontendControl_C_TM_CYCLE_SEL;
            private C_HF_CLB_SEL _FrontendControl_C_HF_CLB_SEL;
            private uint _C_HF_TRIM;

            private uint _C_TDC_SEL_QHA1;
            private uint _C_TDC_SEL_QHA2;
            private TDCTrimmingFlags _CR_FEP_TDC_TRIM = TDCTrimmingFlags.None;
            private C_PHS_CELLS _TDCTrimming_C_PHS_CELLS;
            private uint _C_TDC_HR_ADJUST;

            private uint _C_USM_MASK_WIN;
            private C_USM_MHIT_BATCH _UltrasonicProcessing_C_USM_MHIT_BATCH;
            private UltrasonicProcessingFlags _CR_USM_PROC = UltrasonicProcessingFlags.None;
            private C_USM_PWD_MODE _UltrasonicProcessing_C_USM_PWD_MODE;

            private uint _C_ZCD_LVL;
            private FBGMainControlFlags _CR_USM_FBG_MCTRL = FBGMainControlFlags.None;
            private uint _C_FBG_LR_CLK_DIV;
            private uint _C_FBG_FBNUM;
            private uint _C_FBG_FBSP;
            private C_FSPLITWID _FBGMainControl_C_FSPLITWID;
            private uint _C_FBG_HR_CLK_DIV;
            private uint _C_FBG_HR_CALIB;
            private C_FBG_HR_CLB_SEL _FBGHighResolutionControl_C_FBG_HR_CLB_SEL;
            private uint _C_FBG_HR_TRIM;
            private FBGHighResolutionControlFlags _CR_USM_FBG_HRC = FBGHighResolutionControlFlags.None;

            private uint _C_HS_OSC_TRIM;
            private C_PMU_LDO_SEL _AnalogControl_C_PMU_LDO_SEL;
            private C_ZCD_IBSEL _AnalogControl_C_ZCD_IBSEL;
            private AnalogControlFlags _CR_USM_ANA_CTRL1 = AnalogControlFlags.None;

            private C_PGA_ST2_GAIN _AnalogControl2_C_PGA_ST2_GAIN;
            private AnalogControl2Flags _CR_USM_ANA_CTRL2 = AnalogControl2Flags.None;
            private uint _C_PGA_ST1_GAIN;
            private C_PGA_ISEL _AnalogControl2_C_PGA_ISEL;
            private C_R_COMPSEL _AnalogControl2_C_R_COMPSEL;
            private C_C_COMPSEL _AnalogControl2_C_C_COMPSEL;

            private uint _C_RMSET_RX;
            private uint _C_RMSET_TX;
            private uint _C_US_VR_INIT;
            private uint _C_PGA_INIT;
            private uint _C_COMP_INIT;
            private uint _C_ADC_VR_INIT;
            private uint _C_ADC_INIT;
            private C_USM_INIT_MODE _USReceiverInitialization_C_USM_INIT_MODE;
            private C_DCO_INIT _USReceiverInitialization_C_DCO_INIT;

            private uint _C_TOF_HIT_NO;
            private UltrasonicHitControlFlags _CR_USM_HIT_CTRL = UltrasonicHitControlFlags.None;
            private uint _C_TOF_MULTIHIT_START;
            private uint _C_TOF_MULTIHIT_NO;

            private uint _C_USM_FHL_UP;
            private uint _C_USM_FHL_DN;
            private uint _C_USM_AM_PD_1;
            private uint _C_USM_AM_PD_2;
            private uint _C_USM_AM_PD_3;
            private USWaveMonitorFlags _CR_USM_WVM = USWaveMonitorFlags.None;
            private uint _C_USM_MASK_HR_WIN_UP;
            private uint _C_USM_MASK_HR_WIN_DN;

            bool _dirty;
            /// <summary>
            /// Internal switch for code elsewhere in the class. It starts as false.
            /// </summary>
            internal bool disableUpdateBuffer = false;
            #endregion
            #region Properties & Indexers

            /// <summary>
            /// Each property setter passes its backing field to SetProperty, the same path used by
            /// every property of this class shown here, so register fields change only through that
            /// call.
            /// </summary>
            public InterruptHandlingFlags CR_FRU_IFH
            {
                get
                {
                    return _CR_FRU_IFH;
                }
                set
                {
                    SetProperty(ref _CR_FRU_IFH, value);
                }
            }
            public ErrorHandlingFlags CR_FRU_EFH
            {
                get
                {
                    return _CR_FRU_EFH;
                }
                set
                {
                    SetProperty(ref _CR_FRU_EFH, value);
                }
            }
            public C_GPIO0_MODE GeneralPurposeControl_C_GPIO0_MODE
            {
                get
                {
                    return _GeneralPurposeControl_C_GPIO0_MODE;
                }
                set
                {
                    SetProperty(ref _GeneralPurposeControl_C_GPIO0_MODE, value);
                }
            }
            public C_GPIO1_MODE GeneralPurposeControl_C_GPIO1_MODE
            {
                get
                {
                    return _GeneralPurposeControl_C_GPIO1_MODE;
                }
                set
                {
                    SetProperty(ref _GeneralPurposeControl_C_GPIO1_MODE, value);
                }
            }
            public C_GPIO2_MODE GeneralPurposeControl_C_GPIO2_MODE
            {
                get
                {
                    return _GeneralPurposeControl_C_GPIO2_MODE;
                }
                set
                {
                    SetProperty(ref _GeneralPurposeControl_C_GPIO2_MODE, value);
                }
            }
            public C_GPIO3_MODE GeneralPurposeControl_C_GPIO3_MODE
            {
                get
                {
                    return _GeneralPurposeControl_C_GPIO3_MODE;
                }
                set
                {
                    SetProperty(ref _GeneralPurposeControl_C_GPIO3_MODE, value);
                }
            }
            public uint C_PRB_SEL
            {
                get
                {
                    return _C_PRB_SEL;
                }
                set
                {
                    SetProperty(ref _C_PRB_SEL, value);
                }
            }
            public GeneralPurposeControlFlags CR_GP_CTRL
            {
                get
                {
                    return _CR_GP_CTRL;
                }
                set
                {
                    SetProperty(ref _CR_GP_CTRL, value);
                }
            }
            public C_LDO_RF_RATE PowerManagement_C_LDO_RF_RATE
            {
                get
                {
                    return _PowerManagement_C_LDO_RF_RATE;
                }
                set
                {
                    SetProperty(ref _PowerManagement_C_LDO_RF_RATE, value);
                }
            }
            public PowerManagementFlags CR_PM
            {
                get
                {
                    return _CR_PM;
                }
                set
                {
                    SetProperty(ref _CR_PM, value);
                }
            }
            public C_USM_PAUSE_TSEL TaskSequenceControl_C_USM_PAUSE_TSEL
            {
                get
                {
                    return _TaskSequenceControl_C_USM_PAUSE_TSEL;
                }
                set
                {
                    SetProperty(ref _TaskSequenceControl_C_USM_PAUSE_TSEL, value);
                }
            }
            public TaskSequenceControlFlags CR_TSC
            {
                get
                {
                    return _CR_TSC;
                }
                set
                {
                    SetProperty(ref _CR_TSC, value);
                }
            }
            #endregion
        }
        #endregion
    }
}
