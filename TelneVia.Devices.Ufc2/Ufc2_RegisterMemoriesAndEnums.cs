/*
 * Keeps a chip's register contents as raw bytes addressed by 32-bit word, and turns them into
 * typed values for display and test code. MemoryDataBuffer stores four bytes per word address.
 * After every write it raises a change notice whose RangedPropertyChangedEventArgs lists the words
 * that the written bytes touch. Views over the buffer react to those notices.
 * SpecialRegisterMemory takes in a whole block through Read and then decodes the flags and bit
 * fields of each of its registers that fall inside the changed range, while UiMemoryDWord reads or
 * writes one word. The enums supply register word addresses, single-bit flag sets, small selector
 * codes and command parameter bits.
 */
using At2Tools.Data;
using TelneVia.Usb;
using TelneVia.Usb.PicoProg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace TelneVia.Devices.Ufc2
{
    /// <summary>
    /// UFC2 Firmwaretest API handling class
    /// </summary>
    public partial class Ufc2 : Chip
    {
        #region InnerClasses

        public partial class UiMemoryDWord : UiMemory
        {
            public UiMemoryDWord(Memory memory, int address,
                string addressStr, string name,
                string displayname)
                : base(memory, address, addressStr, name, displayname)
            {

            }

            /// <summary>
            /// Loads Value from the shared buffer word at dataindex. Get multiplies that index by
            /// 4, so dataindex acts as a word address, and an index at or past the buffer's word
            /// count throws ArgumentException.
            /// </summary>
            protected override void ReadMemory()
            {
                Value = memory.buffer.Get((ushort)dataindex);
            }

            /// <summary>
            /// Stores Value as a whole word at dataindex. Set raises a ranged change notice for
            /// those four bytes, so other views over the same buffer, such as
            /// SpecialRegisterMemory, decode again any register at that word.
            /// </summary>
            protected override void WriteMemory()
            {
                memory.buffer.Set(Value, (ushort)dataindex);
            }
        }

        /// <summary>
        /// Abstract memory data buffer containing raw memory data.
        /// </summary>
        public class MemoryDataBuffer : BindableBase
        {
            /// <summary>
            /// Change notice that carries the written byte span plus the set of word addresses the
            /// span touches, so listeners can test registers by word address instead of by byte
            /// offset.
            /// </summary>
            public class RangedPropertyChangedEventArgs : PropertyChangedEventArgs
            {
                /// <summary>
                /// Index is the first written byte offset and Length the byte count. The word range
                /// is computed once in the constructor, so changing these fields later moves
                /// Address but not what Contains tests.
                /// </summary>
                public int Index, Length;

                /// <summary>
                /// Word address of the first touched byte, rounded down, so byte 6 gives word 1.
                /// </summary>
                public ushort Address { get { return (ushort)(Index / 4); } }

                private IEnumerable<int> range;

                public RangedPropertyChangedEventArgs(string propertyName, int index, int len)
                    : base(propertyName)
                {
                    Index = index; Length = len;
                    // generate read memory range accessed by this address range
                    range = Enumerable.Range(Address, (Index + Length + 3) / 4 - Address);
                }

                public bool Contains(ushort addr) { return this.range.Contains(addr); }
                /// <summary>
                /// Tests the inclusive span start..end for overlap with the touched words, and
                /// returns false only when the whole span lies below the first word or begins after
                /// the last. With words 2 to 3, (0,1) and (4,9) give false while (0,2) gives true.
                /// First and Last throw InvalidOperationException when the range is empty.
                /// </summary>
                public bool Contains(ushort start, ushort end)
                {
                    int first = this.range.First(), last = this.range.Last();
                    if ((start < first && end < first)
                            ||
                        (start > last))
                        return false;
                    return true;
                }
                /// <summary>
                /// The enum overloads cast the register address to its word number, so they test
                /// the same set as Contains(ushort).
                /// </summary>
                public bool Contains(ConfigurationRegisterAddress addr)
                { return this.range.Contains((ushort)addr); }
                public bool Contains(SpecialRegisterAddress addr)
                { return this.range.Contains((ushort)addr); }
            }

            /// <summary>
            /// Raw register bytes, four per word address. Every setter reports the span it wrote
            /// through a ranged change notice.
            /// </summary>
            byte[] data;

            /// <summary>
            /// size counts words, not bytes. The default of 0xFF words gives 1020 bytes, so Get can
            /// read word addresses 0 to 0xFE. A size of 0 leaves an empty array on which every Get
            /// throws.
            /// </summary>
            public MemoryDataBuffer(ushort size = 0xFF)
            {
                data = new byte[size * 4];
            }
            public uint Get(ushort addr)
            {
                // Only the start offset is checked, and because the array length is a multiple of
                // 4, any start inside it leaves room for the whole word. With the default size,
                // word 0xFE maps to byte 1016 and passes, while 0xFF maps to 1020 and throws
                // ArgumentException.
                int index = addr * 4;
                if (index >= data.Length)
                    throw new ArgumentException("Invalid addr");
                return data.ToUInt32(index);
            }
            public uint Get(ConfigurationRegisterAddress addr)
            {
                return this.Get((ushort)addr);
            }
            public uint Get(SpecialRegisterAddress addr)
            {
                return this.Get((ushort)addr);
            }

            /// <summary>
            /// Has no bounds check of its own, so an index outside the array throws the array's
            /// IndexOutOfRangeException.
            /// </summary>
            public byte GetByte(int index)
            {
                return data[index];
            }
            public byte[] GetBytes(int index, int len)
            {
                // Skip and Take copy into a new array and stop at the end of the data, so a span
                // running past the end returns fewer bytes instead of throwing.
                return data.Skip(index).Take(len).ToArray();
            }
            public byte[] GetBytes(ConfigurationRegisterAddress addr, int len = 4)
            {
                // Turns the register's word address into a byte offset. CR_USM_WVM at 0xB1 starts
                // at byte 708 and, with the default length of 4, returns exactly that register's
                // word.
                return GetBytes((ushort)addr * 4, len);
            }
            public byte[] GetBytes(SpecialRegisterAddress addr, int len = 4)
            {
                return GetBytes((ushort)addr * 4, len);
            }
            public void Set(uint value, ushort addr)
            {
                int index = addr * 4;
                // InsertBytes places the value at the byte offset. The notice comes after the
                // write so that handlers reading the buffer see the new value.
                data.InsertBytes(value, index);
                // The notice always spans the four bytes of one word, so listeners decode only the
                // register at addr.
                base.OnPropertyChanged(new RangedPropertyChangedEventArgs("MemoryDataBuffer",
                    index, sizeof(uint)));
            }
            public void Set(uint value, ConfigurationRegisterAddress addr)
            {
                this.Set(value, (ushort)addr);
            }
            public void Set(uint value, SpecialRegisterAddress addr)
            {
                this.Set(value, (ushort)addr);
            }

            public void SetByte(byte value, int index)
            {
                // The array write comes first, so an out-of-range index throws before any notice
                // is raised.
                data[index] = value;
                base.OnPropertyChanged(new RangedPropertyChangedEventArgs("MemoryDataBuffer",
                    index, sizeof(byte)));
            }
            public void SetBytes(object value, int index)
            {
                // The byte count that InsertBytes reports becomes the notice length, so a block of
                // many words yields one notice covering every word it touches.
                int valuesize = data.InsertBytes(value, index);
                base.OnPropertyChanged(new RangedPropertyChangedEventArgs("MemoryDataBuffer", index, valuesize));
            }
            public void SetBytes(object value, ConfigurationRegisterAddress addr)
            {
                // Writing starts at the register's first byte, its word address times 4.
                // SpecialRegisterMemory.Read uses this to lay down a whole block from SHR_RCC
                // onwards.
                SetBytes(value, (ushort)addr * 4);
            }
            public void SetBytes(object value, SpecialRegisterAddress addr)
            {
                SetBytes(value, (ushort)addr * 4);
            }
        }
        /// <summary>
        /// Decoded view of the debug, TDC, DCO and device-ID registers. Raw bytes arrive in the
        /// shared buffer, and each notice whose word range covers one of these registers refreshes
        /// the typed properties taken from that register.
        /// </summary>
        public class SpecialRegisterMemory : Memory
        {
            /// <summary>
            /// Backing fields for the decoded values. Several come from one word; for example, the
            /// SHR_RCC flags, T_INSEL_DEC and C_TST_STM are all read from the SHR_RCC word.
            /// </summary>
            private DebugAndTestRegisterFlags _SHR_RCC;
            private uint _T_INSEL_DEC;
            private uint _C_TST_STM;
            private DebugAndTestRegister1Flags _SHR_DEBUG;
            private uint _T_PMU_TST_SEL;
            private uint _T_ZCD_TSTSEL;
            private uint _TDC_HM_FINE1;
            private uint _TDC_HM_FINE2;
            private uint _TDC_HM_GRAY1;
            private TDCGrayCountFlags _SR_TDC_GRAY;
            private uint _TDC_HM_GRAY2;
            private uint _DCO_TRIM;
            private uint _DCO_CNT;
            private uint _SAR_OUT;
            private uint _Device_ID;

            private bool _dirty;
            /// <summary>
            /// Debug and TestRegister (222)
            /// </summary>
            public DebugAndTestRegisterFlags SHR_RCC
            {
                get { return this._SHR_RCC; }
                set { this.SetProperty(ref this._SHR_RCC, value); }
            }
            public uint T_INSEL_DEC
            {
                get { return this._T_INSEL_DEC; }
                set { this.SetProperty(ref this._T_INSEL_DEC, value); }
            }
            public uint C_TST_STM
            {
                get { return this._C_TST_STM; }
                set { this.SetProperty(ref this._C_TST_STM, value); }
            }

            /// <summary>
            /// Debug and Test Register 1 (223)
            /// </summary>
            public DebugAndTestRegister1Flags SHR_DEBUG
            {
                get { return this._SHR_DEBUG; }
                set { this.SetProperty(ref this._SHR_DEBUG, value); }
            }
            public uint T_PMU_TST_SEL
            {
                get { return this._T_PMU_TST_SEL; }
                set { this.SetProperty(ref this._T_PMU_TST_SEL, value); }
            }
            public uint T_ZCD_TSTSEL
            {
                get { return this._T_ZCD_TSTSEL; }
                set { this.SetProperty(ref this._T_ZCD_TSTSEL, value); }
            }

            /// <summary>
            /// Test TDC Fine Hit Value 1 (230)
            /// </summary>
            public uint TDC_HM_FINE1
            {
                get { return this._TDC_HM_FINE1; }
                set { this.SetProperty(ref this._TDC_HM_FINE1, value); }
            }
            /// <summary>
            /// Test TDC Fine Hit Value 2 (231)
            /// </summary>
            public uint TDC_HM_FINE2
            {
                get { return this._TDC_HM_FINE2; }
                set { this.SetProperty(ref this._TDC_HM_FINE2, value); }
            }

            /// <summary>
            /// Test TDC Gray Count 1 (232)
            /// </summary>
            public uint TDC_HM_GRAY1
            {
                get { return this._TDC_HM_GRAY1; }
                set { this.SetProperty(ref this._TDC_HM_GRAY1, value); }
            }
            public TDCGrayCountFlags SR_TDC_GRAY
            {
                get { return this._SR_TDC_GRAY; }
                set { this.SetProperty(ref this._SR_TDC_GRAY, value); }
            }
            public uint TDC_HM_GRAY2
            {
                get { return this._TDC_HM_GRAY2; }
                set { this.SetProperty(ref this._TDC_HM_GRAY2, value); }
            }

            /// <summary>
            /// Test DC Offset Analog result (233)
            /// </summary>
            public uint DCO_TRIM
            {
                get { return this._DCO_TRIM; }
                set { this.SetProperty(ref this._DCO_TRIM, value); }
            }
            public uint DCO_CNT
            {
                get { return this._DCO_CNT; }
                set { this.SetProperty(ref this._DCO_CNT, value); }
            }
            public uint SAR_OUT
            {
                get { return this._SAR_OUT; }
                set { this.SetProperty(ref this._SAR_OUT, value); }
            }
            /// <summary>
            /// Device_ID(255)
            /// </summary>
            public uint Device_ID
            {
                get { return this._Device_ID; }
                set { this.SetProperty(ref this._Device_ID, value); }
            }

            /// <summary>
            /// Anyone can read it, but only code inside the assembly can set it. Like the register
            /// values, it is set through SetProperty.
            /// </summary>
            public bool IsDirty { get { return this._dirty; } internal set { this.SetProperty(ref this._dirty, value); } }

            /// <summary>
            /// Passes SHR_RCC as the start word and 132 to the base class. GenData reads
            /// this.length bytes from that same start word.
            /// </summary>
            internal SpecialRegisterMemory(Ufc2 device, MemoryDataBuffer buffer)
                : base(device, buffer, (ushort)SpecialRegisterAddress.SHR_RCC
                    , 132)
            {

            }
            /// <summary>
            /// Copies the received block into the buffer from SHR_RCC's first byte on. The single
            /// ranged notice that follows makes Buffer_PropertyChanged decode every register whose
            /// word falls inside the block.
            /// </summary>
            internal override void Read(byte[] data)
            {
                this.buffer.SetBytes(data, SpecialRegisterAddress.SHR_RCC);
            }
            /// <summary>
            /// Returns a new copy of the block's bytes, so changing the returned array leaves the
            /// buffer as it is.
            /// </summary>
            internal override byte[] GenData()
            {
                return buffer.GetBytes(SpecialRegisterAddress.SHR_RCC, this.length);
            }

            /// <summary>
            /// Writing back is refused. Values come in only through Read or direct buffer writes,
            /// and a call to Commit throws NotSupportedException.
            /// </summary>
            public override void Commit()
            {
                throw new NotSupportedException();
            }
            /// <summary>
            /// Runs on each buffer change notice. Each register is tested on its own, so one notice
            /// covering several words refreshes all of them, while notices for other words leave
            /// the properties unchanged.
            /// </summary>
            protected override void Buffer_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                var args = e as MemoryDataBuffer.RangedPropertyChangedEventArgs;
                // Notices without a byte range carry no word addresses to test, so they are
                // ignored.
                if (args == null)
                    return;
                if (args.Contains(SpecialRegisterAddress.SHR_RCC))
                {
                    // The flag value and the two multi-bit fields come from the same word. The
                    // flag enum defines bits 0 to 10 and bit 15, and the fields take bits 11 to 14
                    // and 16 to 20, which fall in the gaps between those flags.
                    this.SHR_RCC = buffer.GetBytes(SpecialRegisterAddress.SHR_RCC, 4).ToEnum<DebugAndTestRegisterFlags>().ClearUnusedFlags();
                    uint shr_rcc = buffer.Get(SpecialRegisterAddress.SHR_RCC);
                    // Each GetBitRange call names the upper bit first and the lower bit second, as
                    // the DCO pairs below show, so (14, 11) selects four bits and (20, 16) selects
                    // five.
                    this.T_INSEL_DEC = shr_rcc.GetBitRange(14, 11);
                    this.C_TST_STM = shr_rcc.GetBitRange(20, 16);
                }
                if (args.Contains(SpecialRegisterAddress.SHR_DEBUG))
                {
                    // As with SHR_RCC, the flags and the fields share one word. The fields use
                    // bits 3 to 5 and 9 to 11, which the DebugAndTestRegister1Flags members leave
                    // free, since those sit at bits 0, 1, 2, 6, 7, 8 and 12 and above.
                    this.SHR_DEBUG = buffer.GetBytes(SpecialRegisterAddress.SHR_DEBUG, 4)
                        .ToEnum<DebugAndTestRegister1Flags>().ClearUnusedFlags();
                    uint shr_debug = buffer.Get(SpecialRegisterAddress.SHR_DEBUG);
                    this.T_PMU_TST_SEL = shr_debug.GetBitRange(5, 3);
                    this.T_ZCD_TSTSEL = shr_debug.GetBitRange(11, 9);
                }
                // datasheet defines: applies both for fine reg. 1 and fine reg. 2
                if (args.Contains(SpecialRegisterAddress.TDC_HM_FINE1))
                {
                    uint tdc_hmh = buffer.Get(SpecialRegisterAddress.TDC_HM_FINE1);
                    // Keeps bits 30 to 0, so bit 31 of the word is dropped from the value.
                    this.TDC_HM_FINE1 = tdc_hmh.GetBitRange(30, 0);
                }
                if (args.Contains(SpecialRegisterAddress.TDC_HM_FINE2))
                {
                    uint tdc_hm = buffer.Get(SpecialRegisterAddress.TDC_HM_FINE2);
                    this.TDC_HM_FINE2 = tdc_hm.GetBitRange(30, 0);
                }
                if (args.Contains(SpecialRegisterAddress.TDC_HM_GRAY1))
                {
                    // The gray flags and both gray counts all come from the one TDC_HM_GRAY1 word.
                    // Bits 12 to 0 feed TDC_HM_GRAY1 and bits 28 to 16 feed TDC_HM_GRAY2, 13 bits
                    // each, so no separate word is read for the second count.
                    this.SR_TDC_GRAY = buffer.GetBytes(SpecialRegisterAddress.TDC_HM_GRAY1, 4)
                        .ToEnum<TDCGrayCountFlags>().ClearUnusedFlags();
                    uint tdc_hmg = buffer.Get(SpecialRegisterAddress.TDC_HM_GRAY1);
                    this.TDC_HM_GRAY1 = tdc_hmg.GetBitRange(12, 0);
                    this.TDC_HM_GRAY2 = tdc_hmg.GetBitRange(28, 16);
                }
                if (args.Contains(SpecialRegisterAddress.DCO_TRIM))
                {
                    uint dco_reg = buffer.Get(SpecialRegisterAddress.DCO_TRIM);
                    // The three fields tile the whole 32-bit word: 10 bits (9..0), 12 bits
                    // (21..10) and 10 bits (31..22).
                    this.DCO_TRIM = dco_reg.GetBitRange(9, 0);
                    this.DCO_CNT = dco_reg.GetBitRange(21, 10);
                    this.SAR_OUT = dco_reg.GetBitRange(31, 22);
                }
                if (args.Contains(SpecialRegisterAddress.Device_ID))
                {
                    uint dev_id = buffer.Get(SpecialRegisterAddress.Device_ID);
                    // Only the low 16 bits of the word are kept.
                    this.Device_ID = dev_id.GetBitRange(15, 0);
                }
            }
        }
        #endregion

        #region Enums
        /// <summary>
        /// A set of single-bit switches. Combine members with | and test them with a mask; None is
        /// the empty set, and its place in the list has no effect on its value.
        /// </summary>
        [Flags]
        public enum AnalogControl2Flags : uint
        {
            /// <summary>
            /// (Bit 2) - Enables Pre-amplifier stage 2 bypass for chip testing
            /// </summary>
            C_PGA_ST2_CBYP = 0x00000004,
            /// <summary>
            /// (bit 8) - PGA Stage 1 bypass disable has been separated from bit 2 to support chip testing
            /// </summary>
            C_PGA_ST1_CBYP = 0x00000100,
            /// <summary>
            /// (bit 9) - Enables pre-amplifier stage one feedback switch influencing CVA1.
            /// </summary>
            C_PGA_G1_OPEN = 0x00000200,
            /// <summary>
            /// (bit 12) - Enables Pre-amplifier stage one negative, pseudo differential channel, in addition to C_PGA_ST1_OPAP_ENA bit
            /// </summary> 
            C_PGA_ST1_OPAN_ENA = 0x00001000,

            /// <summary>
            /// (bit 13) - Enables Pre-amplifier stage one positive pseudo differential channel, in addition to C_PGA_ST1_OPAN_ENA bit
            /// </summary> 
            C_PGA_ST1_OPAP_ENA = 0x00002000,
            /// <summary>
            /// (bit 14) - Dedicated operational amplifier enable of pre-amplifier stage two.
            /// </summary> 
            C_PGA_ST2_OPA_ENA = 0x00004000,
            /// <summary>
            /// (bit 15) - To modify Comparator status, Comparator must be disabled already (Bit 31; Bit 0;). TDC Start and Stop comparator selection. Specific comparator, e.g. Zero-Crossing amplifier, is combined to combined to the stop channel enabled using C_COMPSEL_SEL bit and writing selected C_COMPSEL_SEL value.
            /// </summary> 
            C_COMPSEL_SEL = 0x00008000,
            None = 0,
            /// <summary>
            /// (bit 30) - SE_Enable defines mode of operation of US Bridge. Low level to drive the bridge in fully differential mode.
            /// </summary> 
            C_SE_ENABLE = 0x40000000//Single Ended mode per default active
        }

        /// <summary>
        /// Bits 4 to 6 and bits 7 to 9 each hold a three-bit configuration value, stored here as
        /// separate flags. A setting is built by OR-ing the matching CFG members; for example,
        /// C_HS_OSC_CFG0 | C_HS_OSC_CFG2 is 0x50, which puts 5 into bits 4 to 6.
        /// </summary>
        [Flags]
        public enum AnalogControlFlags : uint
        {
            /// <summary>
            /// (bit 4)  - Ultrasound Oscillator Configuration 0. Combination bit see below
            /// </summary>
            C_HS_OSC_CFG0 = 0x00000010,
            /// <summary>
            /// (bit 5)  - Ultrasound Oscillator Configuration 1. Combination bit see below
            /// </summary>
            C_HS_OSC_CFG1 = 0x00000020,
            /// <summary>
            /// (bit 6)  - Ultrasound Oscillator Configuration 2. Combination bit see below
            /// </summary>
            C_HS_OSC_CFG2 = 0x00000040,

            /// <summary>
            /// (bit 7) - Low Speed Oscillator Configuration 0
            /// </summary>
            C_LS_OSC_CFG0 = 0x00000080,
            /// <summary>
            /// (bit 8) - Low Speed Oscillator Configuration 1
            /// </summary>
            C_LS_OSC_CFG1 = 0x00000100,
            /// <summary>
            /// (bit 9) - Low Speed Oscillator Configuration 2
            /// </summary>
            C_LS_OSC_CFG2 = 0x00000200,
            /// <summary>
            /// (bit 24) - Negative Reference Mode Selection.
            /// </summary>
            C_ZCD_DAC_VREFN_SEL = 0x01000000,

            /// <summary>
            /// (bit 25) - C_PGA_ST2/Service Mode Reference Ladder Mode Selection.
            /// </summary>
            C_PGA_GPIO_SEL = 0x02000000,

            /// <summary>
            /// (bit 26) - Transducer Capacitance Measurement
            /// </summary>
            C_TX_CAP_MODE = 0x04000000,
            None = 0,
            /// <summary>
            /// (bit 27) - Ultrasound Decoubling Capacitor Measurement.
            /// </summary>
            C_USVREF_CAP_EN = 0x08000000
        }
        /// <summary>
        /// Only bit 0 has a member here. The codes listed in its documentation use the same values
        /// as the C_USM_MHIT_BATCH enum, which names all eight of them.
        /// </summary>
        [Flags]
        public enum BatchCycleFlags
        {
            None = 0x0,

            /// <summary>
            /// (bit 0)
            /// \n0x0 - USM_bundle_1<br/>
            /// 0x1 - USM_bundle_2<br/>
            /// 0x2 - USM_bundle_4<br/>
            /// 0x2 + 0x1 = 3 - USM_bundle_6<br/>
            /// 0x4 - USM_bundle_8<br/>
            /// 0x4 + 0x1 = 5 - USM_bundle_10<br/>
            /// 0x4 + 0x2 = 6 - USM_bundle_12<br/>
            /// 0x4 + 0x2 + 0x1 = 7 - USM_bundle_012<br/>
            /// </summary>
            C_USM_MHIT_BATCH = 0x00000001,

        }
        /// <summary>
        /// The selector enums from here on lack [Flags], so their values are codes to compare, not
        /// bits to combine.
        /// </summary>
        public enum C_C_COMPSEL
        {
            C_C_COMPSEL_0 = 0x0,
            C_C_COMPSEL_1 = 0x1,
            C_C_COMPSEL_2 = 0x2,
            C_C_COMPSEL_3 = 0x3
        }
        public enum C_DCO_INIT
        {
            DCO_Init_Time_32 = 0x0,
            DCO_Init_Time_48 = 0x1,
            DCO_Init_Time_64 = 0x2,
            DCO_Init_Time_128 = 0x3
        }
        /// <summary>
        /// From 0x1 upwards, the cycle count in each name doubles with each step, from 1 at 0x1 to
        /// 64 at 0x7, while 0x0 names no trigger. C_HCC_RATE, C_VCCM_RATE and C_ZCC_RATE follow the
        /// same pattern.
        /// </summary>
        public enum C_FBC_RATE
        {
            FB_Calib_Not_Trigger = 0x0,
            FB_Calib_Trigger_1_Cycle = 0x1,
            FB_Calib_Trigger_2_Cycle = 0x2,
            FB_Calib_Trigger_4_Cycle = 0x3,
            FB_Calib_Trigger_8_Cycle = 0x4,
            FB_Calib_Trigger_16_Cycle = 0x5,
            FB_Calib_Trigger_32_Cycle = 0x6,
            FB_Calib_Trigger_64_Cycle = 0x7
        }
        public enum C_FBG_HR_CLB_SEL
        {
            Cycles_4 = 0x0,
            Cycles_2 = 0x1,
            Cycles_1 = 0x2,
            Cycles_01 = 0x3
        }
        /// <summary>
        /// The number in each name rises by 4 per step, from MHz_4 at 0x1 to MHz_20 at 0x5. Codes
        /// 0x0, 0x6 and 0x7 carry Undefined names.
        /// </summary>
        public enum C_FEP_4M_CLK_DIV
        {
            Undefined = 0x0,
            MHz_4 = 0x1,
            MHz_8 = 0x2,
            MHz_12 = 0x3,
            MHz_16 = 0x4,
            MHz_20 = 0x5,
            Undefined1 = 0x6,
            Undefined2 = 0x7
        }
        public enum C_FSPLITWID
        {
            Fire_Burst_Split_Width_0 = 0x0,
            Fire_Burst_Split_Width_1 = 0x1,
            Fire_Burst_Split_Width_2 = 0x2,
            Fire_Burst_Split_Width_3 = 0x3,
            Fire_Burst_Split_Width_4 = 0x4,
            Fire_Burst_Split_Width_5 = 0x5,
            Fire_Burst_Split_Width_6 = 0x6,
            Fire_Burst_Split_Width_7 = 0x7
        }
        /// <summary>
        /// The four GPIO mode enums share one coding. Values 0x4 to 0x7 repeat the names of 0x0 to
        /// 0x3 without the _PD suffix, so bit 2 alone separates the two forms; for example, AIO_PD
        /// is 0x1 and AIO is 0x5.
        /// </summary>
        public enum C_GPIO0_MODE
        {
            DO_PD = 0x0,
            AIO_PD = 0x1,
            DIO_PD = 0x2,
            DI_PD = 0x3,
            DO = 0x4,
            AIO = 0x5,
            DIO = 0x6,
            DI = 0x7
        }
        public enum C_GPIO1_MODE
        {
            DO_PD = 0x0,
            AIO_PD = 0x1,
            DIO_PD = 0x2,
            DI_PD = 0x3,
            DO = 0x4,
            AIO = 0x5,
            DIO = 0x6,
            DI = 0x7
        }
        public enum C_GPIO2_MODE
        {
            DO_PD = 0x0,
            AIO_PD = 0x1,
            DIO_PD = 0x2,
            DI_PD = 0x3,
            DO = 0x4,
            AIO = 0x5,
            DIO = 0x6,
            DI = 0x7
        }
        public enum C_GPIO3_MODE
        {
            DO_PD = 0x0,
            AIO_PD = 0x1,
            DIO_PD = 0x2,
            DI_PD = 0x3,
            DO = 0x4,
            AIO = 0x5,
            DIO = 0x6,
            DI = 0x7
        }
        public enum C_HCC_RATE
        {
            HS_Clock_Calib_Not_Trigger = 0x0,
            HS_Clock_Calib_Trigger_1_Cycle = 0x1,
            HS_Clock_Calib_Trigger_2_Cycle = 0x2,
            HS_Clock_Calib_Trigger_4_Cycle = 0x3,
            HS_Clock_Calib_Trigger_8_Cycle = 0x4,
            HS_Clock_Calib_Trigger_16_Cycle = 0x5,
            HS_Clock_Calib_Trigger_32_Cycle = 0x6,
            HS_Clock_Calib_Trigger_64_Cycle = 0x7
        }
        public enum C_HF_CLB_SEL
        {
            Cycles_4 = 0x0,
            Cycles_2 = 0x1,
            Cycles_1 = 0x2,
            Cycles_01 = 0x3
        }
        public enum C_LDO_RF_RATE
        {
            Hz_64_5 = 0x0,
            Hz_32_0 = 0x1,
            Hz_16_0 = 0x2,
            Hz_8_0 = 0x3,
            Hz_4_0 = 0x4,
            Hz_2_0 = 0x5,
            Hz_1_0 = 0x6,
            Hz_0_5 = 0x7
        }
        public enum C_LDO_STUP_TSEL
        {
            TSel_0_25 = 0x0,
            TSel_0_5 = 0x1,
            TSel_1_0 = 0x2,
            TSel_2_0 = 0x3
        }
        public enum C_MCYCLE_TAIL_SEL
        {
            Tail_Time_0_488 = 0x0,
            Tail_Time_0_977 = 0x1,
            Tail_Time_1_465 = 0x2,
            Tail_Time_1_953 = 0x3,
            Tail_Time_2_930 = 0x4,
            Tail_Time_3_910 = 0x5,
            Tail_Time_5_859 = 0x6,
            Tail_Time_7_813 = 0x7
        }
        public enum C_PGA_ISEL
        {
            Current_I = 0x0,
            Current_2I = 0x1,
            Current_3I = 0x2,
            Current_4I = 0x3
        }
        public enum C_PGA_ST2_GAIN
        {
            PGA2_Gain_Selection_0 = 0x0,
            PGA2_Gain_Selection_1 = 0x1,
            PGA2_Gain_Selection_2 = 0x2,
            PGA2_Gain_Selection_3 = 0x3
        }
        /// <summary>
        /// The cell count in each name doubles with each step, from 8 at 0x0 to 64 at 0x3.
        /// </summary>
        public enum C_PHS_CELLS
        {
            DelayLineCells_8 = 0x0,
            DelayLineCells_16 = 0x1,
            DelayLineCells_32 = 0x2,
            DelayLineCells_64 = 0x3
        }
        public enum C_PMU_LDO_SEL
        {
            LDO_V_Trimming_0 = 0x0,
            LDO_V_Trimming_1 = 0x1,
            LDO_V_Trimming_2 = 0x2,
            LDO_V_Trimming_3 = 0x3,
            LDO_V_Trimming_4 = 0x4,
            LDO_V_Trimming_5 = 0x5,
            LDO_V_Trimming_6 = 0x6,
            LDO_V_Trimming_7 = 0x7
        }
        public enum C_R_COMPSEL
        {
            C_R_COMPSEL_0 = 0x0,
            C_R_COMPSEL_1 = 0x1,
            C_R_COMPSEL_2 = 0x2,
            C_R_COMPSEL_3 = 0x3
        }
        public enum C_TM_CYCLE_SEL
        {
            us_256 = 0x0,
            us_384 = 0x1,
            us_512 = 0x2,
            us_1024 = 0x3
        }
        /// <summary>
        /// Codes 0x2 and 0x3 both carry toggling names but remain distinct values. The same holds
        /// for C_USM_DIR_MODE and C_USM_EDGE_MODE.
        /// </summary>
        public enum C_TM_SQC_MODE
        {
            Default_Order = 0x0,
            Reversed_Order = 0x1,
            Toggling_Order = 0x2,
            Toggling_Order1 = 0x3
        }
        public enum C_USM_DIR_MODE
        {
            Fire_Buffer_Up = 0x0,
            Fire_Buffer_Dn = 0x1,
            Fire_Buffer_Toggle = 0x2,
            Fire_Buffer_Toggle1 = 0x3
        }
        public enum C_USM_EDGE_MODE
        {
            USM_Positive_Edge = 0x0,
            USM_Negative_Edge = 0x1,
            USM_Toggle = 0x2,
            USM_Toggle_2 = 0x3
        }
        public enum C_USM_INIT_MODE
        {
            C_USM_INIT_MODE_0 = 0x0,
            C_USM_INIT_MODE_1 = 0x1,
            C_USM_INIT_MODE_2 = 0x2,
            C_USM_INIT_MODE_3 = 0x3
        }
        public enum C_USM_MHIT_BATCH
        {
            USM_bundle_1 = 0x0,
            USM_bundle_2 = 0x1,
            USM_bundle_4 = 0x2,
            USM_bundle_6 = 0x3,
            USM_bundle_8 = 0x4,
            USM_bundle_10 = 0x5,
            USM_bundle_12 = 0x6,
            /// <summary>
            /// One_Measurement_Cycle is an alias of USM_bundle_1, and both are 0. When two members
            /// share a value, Enum.ToString and Enum.GetName may return either name, so compare
            /// values, not strings.
            /// </summary>
            One_Measurement_Cycle = USM_bundle_1,
            USM_bundle_012 = 0x7
        }
        public enum C_USM_PAUSE_TSEL
        {
            Pause_Time_0_5 = 0x0,
            Pause_Time_1_0 = 0x1,
            Pause_Time_2_0 = 0x2,
            Pause_Time_4_0 = 0x3,
            Pause_Time_8_0 = 0x4,
            Pause_Time_10_0 = 0x5,
            Pause_Time_16_66 = 0x6,
            Pause_Time_20_0 = 0x7
        }
        public enum C_USM_PWD_MODE
        {
            Cyclic_PW_disabled = 0x0,
            Cyclic_PW_disabled1 = 0x1,
            Cyclic_PW_enabled = 0x2,
            /// <summary>
            /// Pulse_width_disabled shares 0 with Cyclic_PW_disabled, while Cyclic_PW_disabled1 is
            /// a separate code, 0x1.
            /// </summary>
            Pulse_width_disabled = Cyclic_PW_disabled,
            Cyclic_Double_PW_enabled = 0x3
        }
        /// <summary>
        /// Unlike the other rate selectors, the count stops doubling at 0x4, and codes 0x4 to 0x7
        /// all carry 8-cycle names.
        /// </summary>
        public enum C_USM_RATE
        {
            USM_Not_Trigger = 0x0,
            USM_Trigger_1_Cycle = 0x1,
            USM_Trigger_2_Cycle = 0x2,
            USM_Trigger_4_Cycle = 0x3,
            USM_Trigger_8_Cycle = 0x4,
            USM_Trigger_8a_Cycle = 0x5,
            USM_Trigger_8b_Cycle = 0x6,
            USM_Trigger_8c_Cycle = 0x7
        }
        public enum C_VCCM_RATE
        {
            VCCM_Not_Trigger = 0x0,
            VCCM_Trigger_1_Cycle = 0x1,
            VCCM_Trigger_2_Cycle = 0x2,
            VCCM_Trigger_4_Cycle = 0x3,
            VCCM_Trigger_8_Cycle = 0x4,
            VCCM_Trigger_16_Cycle = 0x5,
            VCCM_Trigger_32_Cycle = 0x6,
            VCCM_Trigger_64_Cycle = 0x7
        }
        public enum C_ZCC_RATE
        {
            ZCC_Not_Trigger = 0x0,
            ZCC_Trigger_1_Cycle = 0x1,
            ZCC_Trigger_2_Cycle = 0x2,
            ZCC_Trigger_4_Cycle = 0x3,
            ZCC_Trigger_8_Cycle = 0x4,
            ZCC_Trigger_16_Cycle = 0x5,
            ZCC_Trigger_32_Cycle = 0x6,
            ZCC_Trigger_64_Cycle = 0x7
        }
        public enum C_ZCD_IBSEL
        {
            C_ZCD_IBSEL_0 = 0x0,
            C_ZCD_IBSEL_1 = 0x1,
            C_ZCD_IBSEL_2 = 0x2,
            C_ZCD_IBSEL_3 = 0x3
        }
        /// <summary>
        /// Status bits in one byte. Bits 0x20 and 0x04 have no member, so ToString of a value with
        /// either bit set returns the plain number instead of member names.
        /// </summary>
        [Flags]
        public enum CommunicationStatusFlags : byte
        {
            F_CS_FEP_ERR = 0x80,
            F_CS_CR_UPD_ERR = 0x40,
            F_CS_MCT_TAIL_STATE = 0x10,
            F_CS_MCYCLE_STATE = 0x8,
            F_CS_SB_COLLISON = 0x2,
            F_CS_SBM_STATE = 0x1,
        }

        /// <summary>
        /// Word addresses of the configuration registers, from 0xA0 to 0xB2, nineteen in a row.
        /// MemoryDataBuffer multiplies them by 4, which maps them to bytes 640 to 715, inside the
        /// default 1020-byte buffer.
        /// </summary>
        public enum ConfigurationRegisterAddress : ushort
        {
            CR_FRU_IFH = 0xa0,
            CR_FRU_EFH = 0xa1,
            CR_GP_CTRL = 0xa2,
            CR_PM = 0xa3,
            CR_TSC = 0xa4,
            CR_MCT = 0xa5,
            CR_MRG = 0xa6,
            CR_FEP_MCTRL = 0xa7,
            CR_Reserved = 0xa8,
            CR_FEP_TDC_TRIM = 0xa9,
            CR_USM_PROC = 0xaa,
            CR_USM_FBG_MCTRL = 0xab,
            CR_USM_FBG_HRC = 0xac,
            CR_USM_ANA_CTRL1 = 0xad,
            CR_USM_ANA_CTRL2 = 0xae,
            CR_USM_RCV_INIT = 0xaf,
            CR_USM_HIT_CTRL = 0xb0,
            CR_USM_WVM = 0xb1,
            /// <summary>
            /// Configuration shares its value with CR_FRU_IFH, the first address of the block.
            /// </summary>
            Configuration = CR_FRU_IFH,
            CR_USM_MASK_HR_WIN = 0xb2
        }

        /// <summary>
        /// Each value from 0x1 to 0x80 is a single bit, so several requests can be OR-ed into one
        /// parameter; for example, EC_USM_REQ | EC_TM_REQ is 0x84. TemperatureMeasureRequest is an
        /// alias of EC_TM_REQ.
        /// </summary>
        [Flags]
        public enum CycleTaskRequestParams : ushort
        {
            EC_TM_REQ = 0x80,
            EC_FBC_REQ = 0x40,
            EC_HCC_REQ = 0x20,
            EC_VCCM_REQ = 0x10,
            EC_ZCC_REQ = 0x8,
            TemperatureMeasureRequest = EC_TM_REQ,
            OpCycleCounterReset = 1,
            OpCycleStart = 2,
            EC_USM_REQ = 0x4
        }
        /// <summary>
        /// The underlying type is uint because T_SCANMODE uses bit 31 (0x80000000), which a signed
        /// int member cannot hold.
        /// </summary>
        [Flags]
        public enum DebugAndTestRegister1Flags : uint
        {
            T_HS_OSC_TST = 0x1,
            T_LS_OSC_TST = 0x2,
            T_PMU_TST_EN = 0x4,
            T_PGA_EXT_SEL = 0x40,
            T_FSM_BYPASS = 0x80,
            T_ZCD_TSTENA = 0x100,
            T_TDC_TSTCLK_ENA = 0x1000,
            T_TDC_TSTROSC_ENA = 0x2000,
            T_TDC_DIG_TST = 0x4000,
            T_TDC_EXTCLK_ENA = 0x8000,
            T_DCO_EXTCLKENA_TST = 0x10000,
            T_DCO_ROVDDENA_TST = 0x20000,
            T_TST_ADC = 0x40000,
            T_TST_DAC = 0x80000,
            T_TST_UDV = 0x100000,
            T_TST_SPUP = 0x200000,
            T_TEST_POR_ENA = 0x400000,
            T_TEST_BUF_ENA = 0x800000,
            T_TEST_OFFSET_ENA = 0x1000000,

            T_TST_TDC_DITH = 0x2000000,
            T_TST_DCO_C = 0x4000000,

            T_TDC_STOP = 0x8000000,

            T_TDC_START = 0x10000000,

            T_TDC_RSTEXT = 0x20000000,

            T_TEST_ENABLE = 0x40000000,

            T_SCANMODE = 0x80000000
        }

        [Flags]
        public enum DebugAndTestRegisterFlags : uint
        {
            T_IDDQ = 0x1,
            T_HOSC_EN = 0x2,
            T_DCO_EN = 0x4,

            T_DCO_CAL_EN = 0x8,

            T_PMU_TST = 0x10,

            T_PMU_BGR_EN = 0x20,

            T_PMU_IBIAS_EN = 0x40,

            T_PMU_LDO_EN = 0x80,

            T_DCO_ITEST_BIAS_ENABLE = 0x100,

            T_USVREF_ENABLE = 0x200,
            T_PGA_VREF_EN = 0x400,

            T_COMP_EN = 0x8000
        }
        /// <summary>
        /// Each enable bit sits at the same position as the FrontendErrorFlags bit with the
        /// matching name. For instance, bit 4 (0x10) is C_EF_EN_USM_HW_UP_ERR here and
        /// F_FE_USM_HWE_UP there, and bit 0 pairs C_EF_EN_HCC_TDC_TMO with F_FE_TDC_TO_HCC.
        /// </summary>
        [Flags]
        public enum ErrorHandlingFlags : uint
        {
            /// <summary>
            /// (Bit 0) - Master Cycle TDC Timeout at HCC_START Event Enable
            /// </summary>
            C_EF_EN_HCC_TDC_TMO = 0x0001,
            /// <summary>
            /// (Bit 1) - Master Cycle TDC Timeout at TM_START Event Enable
            /// </summary>
            C_EF_EN_TM_TDC_TMO = 0x0002,
            /// <summary>
            /// (Bit 2) - Master Cycle Burst Abort Error Enable If a burst rebundling is observed these flag will be set.
            /// </summary>
            C_EF_EN_TM_OC_ERR = 0x0004,
            /// <summary>
            /// (Bit 3) - Master Cycle Short Circuit Error Enable If a burst rebundling is observed these flag will be set.
            /// </summary>
            C_EF_EN_TM_SC_ERR = 0x0008,
            /// <summary>
            /// (Bit 4) - USM Upstream Hardware Error Enable
            /// </summary>
            C_EF_EN_USM_HW_UP_ERR = 0x0010,
            /// <summary>
            /// (Bit 5) - USM Downstream Hardware Error Enable
            /// </summary>
            C_EF_EN_USM_HW_DN_ERR = 0x0020,
            /// <summary>
            /// (Bit 6) - Upstream Transit Time TDC Situation Enable
            /// </summary>
            C_EF_EN_PW_UP_TDC_TMO = 0x0040,
            /// <summary>
            /// (Bit 7) - Downstream Transit Time TDC Situation Enable
            /// </summary>
            C_EF_EN_PW_DN_TDC_TMO = 0x0080,
            /// <summary>
            /// (Bit 8) - Upstream Time of Flight TDC Timeout Error Enable
            /// </summary>
            C_EF_EN_TOF_UP_TDC_TMO = 0x0100,
            /// <summary>
            /// (Bit 9) - Downstream Time of Flight TDC Timeout Error Enable
            /// </summary>
            C_EF_EN_TOF_DN_TDC_TMO = 0x0200,
            /// <summary>
            /// (Bit 10) - Upstream Measurement Timeout Error Enable
            /// </summary>
            C_EF_EN_USM_UP_TMO = 0x0400,
            None = 0,
            /// <summary>
            /// (Bit 11) - Downstream Measurement Timeout Error Enable
            /// </summary>
            C_EF_EN_USM_DN_TMO = 0x0800
        }

        /// <summary>
        /// This type, FBGMainControlFlags and GeneralPurposeControlFlags each name one bit of their
        /// word (bit 24 here, bit 0 and bit 16 there), plus None for the cleared state.
        /// </summary>
        [Flags]
        public enum FBGHighResolutionControlFlags : uint
        {
            None = 0,
            /// <summary>
            /// (Bit 24) - FreqBasedGas High Resolution Calibration Mode. This bit works in conjunction with the C_FBG_HR_CLB_SEL bits.
            /// </summary>
            C_FBG_CALIB_MODE = 0x01000000
        }
        [Flags]
        public enum FBGMainControlFlags : uint
        {
            None = 0,
            /// <summary>
            /// (bit 0)     FreqBasedGas Calibration Select\nFreqBasedGas is enabled if C_FBG_SEL bit is activated using TM 0xFF framed with TM_PM_REQ.
            /// </summary>
            C_FBG_SEL = 0x00000001
        }

        /// <summary>
        /// Mixes the four clear bits (0x4 to 0x20), two low bits (C_mf_use_blnk and C_mf_use_err)
        /// and many alias names that reuse the same four clear bits.
        /// </summary>
        [Flags]
        public enum FlagRegisterClearParams : ushort
        {
            EC_FES_CLR = 0x20,
            EC_EF_CLR = 0x10,
            EC_IF_CLR = 0x8,
            EC_CMF_CLR = 0x4,
            /// <summary>
            /// EC_CLEAR_ALL is 0x20|0x10|0x08|0x04 = 0x3C. EC_CLEAR_Error_Flags leaves out
            /// EC_FES_CLR, giving 0x1C.
            /// </summary>
            EC_CLEAR_ALL = EC_FES_CLR | EC_EF_CLR | EC_IF_CLR | EC_CMF_CLR,
            EC_CLEAR_Error_Flags = EC_EF_CLR | EC_IF_CLR | EC_CMF_CLR,
            /// <summary>
            /// None refers to EC_DUMMY, which is declared further down. C# lets enum members refer
            /// to later members, so None is 0.
            /// </summary>
            None = EC_DUMMY,
            C_mf_use_blnk = 1,
            C_mf_use_err = 2,
            ClearCommunicationErrorLossSignaled = EC_CMF_CLR,
            ClearInterruptNotification = EC_IF_CLR,
            ClearFrontendErrorNotification = EC_FES_CLR,
            ClearFrontendNotification = EC_EF_CLR,
            ClearAll = EC_CLEAR_ALL,
            CommunicationPollStatusWriteClear = EC_CMF_CLR,
            InterruptStatusWriteClear = EC_IF_CLR,
            FrontendErrorStatusWriteClear = EC_FES_CLR,
            FrontendStatusWriteClear = EC_EF_CLR,
            EC_DUMMY = 0
        }
        [Flags]
        public enum FlagRegisterReadParams : ushort
        {
            RC_SSF_RD = 0x40,
            RC_EF_RD = 0x20,
            RC_FES_RD = 0x10,
            RC_IF_RD = 0x8,
            RC_CMF_RD = 0x4,
            ReadCommunicationStatusRegister = RC_CMF_RD,
            CommunicationPollStatusRead = RC_CMF_RD,
            ReadInterruptStatusRegister = RC_IF_RD,
            InterruptStatusRead = RC_IF_RD,
            ReadFrontEndErrorStatusRegister = RC_FES_RD,
            FrontendErrorStatusRead = RC_FES_RD,
            ReadFrontendStatus = RC_EF_RD,
            FrontendStatusRead = RC_EF_RD,
            ReadFullSystemStatus = RC_SSF_RD,
            SystemStatusRead = RC_SSF_RD,
            ReadAll = RC_READ_ALL,
            /// <summary>
            /// RC_READ_ALL is 0x20|0x10|0x08|0x04 = 0x3C and does not include RC_SSF_RD (0x40).
            /// ReadAll refers to it before its declaration, which C# allows.
            /// </summary>
            RC_READ_ALL = RC_EF_RD | RC_FES_RD | RC_IF_RD | RC_CMF_RD
        }
        public enum FlowRateUnits : uint
        {
            LitersPerHour = 0,
            MeterCubePerHour = 1,
        }
        /// <summary>
        /// The members reach up to bit 31 (C_HF_DCO_ENA, 0x80000000), which needs the uint
        /// underlying type.
        /// </summary>
        [Flags]
        public enum FrontEndControlFlags : uint
        {
            C_ADC_ST = 0x8,
            C_TM_PORT_NO = 0x1000,
            C_TM_PORT_MODE = 0x2000,
            C_TM_SQC_NO = 0x10000,
            C_HF_SERIAL = 0x80000,
            C_HF_CALIB_MODE = 0x40000000,
            None = 0,
            C_HF_DCO_ENA = 0x80000000
        }

        /// <summary>
        /// Holds both positions and values named as sizes (USM_BUNDLE_SIZE, TEMPERATURE_SIZE), and
        /// the members are not in value order. The up and down hit starts lie 0x40 apart (0x10 and
        /// 0x50), and TEMPERATURE_START at 0x90 is another 0x40 further on.
        /// </summary>
        public enum FrontendDataBufferAddress : ushort
        {
            /// <summary>
            /// (0x0E) - Combined Ppl Status (Start + Size)
            /// </summary>
            COMBINED_STATUS_SIZE_PPL = 0xe,
            /// <summary>
            /// (0x12) - Combined Pp Status (Start + Size)
            /// </summary>
            COMBINED_STATUS_SIZE_PP = 0x12,
            /// <summary>
            /// (0x30) - USM Bundle Size
            /// </summary>
            USM_BUNDLE_SIZE = 0x30,

            /// <summary>
            /// (0x10) - RM_US_TOF_HIT_UP Start
            /// </summary>
            RM_US_TOF_HIT_UP_START = 0x10,

            /// <summary>
            /// (0x50) - RM_US_TOF_HIT_DN Start
            /// </summary>
            RM_US_TOF_HIT_DN_START = 0x50,

            /// <summary>
            ///  Temperature Buffer Size (USM_BUNDLE_SIZE....)
            /// </summary>
            TEMPERATURE_SIZE = 0x28,
            /// <summary>
            ///  Temperature Buffer Start
            /// </summary>
            TEMPERATURE_START = 0x90,
            /// <summary>
            /// (0x9A) - RM_TDC_CALIB_VAL
            /// </summary>
            RM_TDC_CALIB_VAL = 0x9a
        }

        /// <summary>
        /// Twelve single bits, 0x1 to 0x800, listed from the highest down. Their positions line up
        /// with those of the matching ErrorHandlingFlags members.
        /// </summary>
        [Flags]
        public enum FrontendErrorFlags : ushort
        {
            F_FE_USM_TO_TOF_DN = 0x800,
            F_FE_USM_TO_TOF_UP = 0x400,
            F_FE_TDC_TO_TOF_DN = 0x200,
            F_FE_TDC_TO_TOF_UP = 0x100,
            F_FE_TDC_TO_PW_DN = 0x80,
            F_FE_TDC_TO_PW_UP = 0x40,
            F_FE_USM_HWE_DN = 0x20,
            F_FE_USM_HWE_UP = 0x10,
            F_FE_TM_SHORT = 0x8,
            F_FE_TM_OPEN = 0x4,
            F_FE_TDC_TO_TM = 0x2,
            F_FE_TDC_TO_HCC = 0x1
        }

        /// <summary>
        /// Each of the eight bits in the byte has a member, so any byte value maps fully to named
        /// flags.
        /// </summary>
        [Flags]
        public enum FrontendStatusFlags : byte
        {
            F_FS_FEP_ERR = 0x80,
            F_FS_USM_EH_UPD = 0x40,
            F_FS_USM_TOF_DN_UPD = 0x20,
            F_FS_USM_TOF_UP_UPD = 0x10,
            F_FS_TM_UPD = 0x8,
            F_FS_VM_UPD = 0x4,
            F_FS_ZCC_UPD = 0x2,
            F_FS_HCC_UPD = 0x1
        }
        [Flags]
        public enum GeneralPurposeControlFlags : uint
        {
            None = 0,
            /// <summary>
            /// (Bit 16) - MISO High Z when SPI Mode 00. If set MISO only will be set to HighZ using SPI Polling Mode to 00. In Calibration Mode or SBM-Mode MISO will behave according to Data availability.
            /// </summary>
            C_MISO_HZ_DIS = 0x00010000
        }

        #endregion
    }
}
