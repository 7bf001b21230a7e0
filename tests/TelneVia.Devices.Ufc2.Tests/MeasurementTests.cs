using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TelneVia.Usb;
using TelneVia.Usb.PicoProg;
using Xunit;
using static TelneVia.Devices.Ufc2.Ufc2;

namespace TelneVia.Devices.Ufc2.Tests
{
    /// <summary>
    /// The measurement and the frame layouts and formulas it rests on, through Ufc2 on the stand-in board.
    /// </summary>
    public class MeasurementTests
    {
        // Multi hit sums (40 bit: high byte 1) of 4 hits, 16 fractional bits, 250 ns clock period (4 MHz).
        private const double Up = 0x0100100000 / 65536d / 4 * 250, Down = 0x0100000000 / 65536d / 4 * 250;

        /// <summary>
        /// Status flags for the results the bundle updates: TOF up and down, VM, HCC and ZCC.
        /// Without a flag, that group of results is not expected to change.
        /// </summary>
        private static readonly uint Updates = (uint)(USMFrontendStatusFlags.RM_FU_USM_TOF_UP | USMFrontendStatusFlags.RM_FU_USM_TOF_DN
            | USMFrontendStatusFlags.RM_FU_VM | USMFrontendStatusFlags.RM_FU_HCC | USMFrontendStatusFlags.RM_FU_ZCC);

        // Amplitudes 512/256/128 up, 1000 down; pulse widths 2000/1000 at ZCL width 4000; VCC; HS clock 4 MHz; ZCL 64 (87.5 mV).
        private static readonly uint[] Bundle = { 512 | 256 << 10 | 128 << 20, 2000 | 1000u << 16, 4000u << 16 | 1, 0x00100000,
            1000, 2000 | 1000u << 16, 4000u << 16 | 1, 0, 824, 32000000, 64, Updates };

        // Per sequence: GAIN (reference and port 1 in series), RDSON, REF, PT1, PT2; switch 1000, Schmitt trigger 500 counts.
        // Sequence 1: port 1 at R/R0 = 1.385055 (100 C), port 2 at R0 (0 C); sequence 2: both at 0 C.
        private static readonly uint[] Temperature = { 479511, 202500, 201500, 278511, 201500, 402500, 202500, 201500, 201500, 201500 };

        /// <summary>
        /// Splits each word most significant byte first, so 0x12345678 becomes 12 34 56 78.
        /// </summary>
        private static byte[] Words(params uint[] words)
            => words.SelectMany(w => new[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w }).ToArray();

        /// <summary>
        /// Words 0xA0..0xB2, SHR_RCC, SHR_DEBUG: measure cycle timer on, two temperature sequences and ports,
        /// amplitude measurement, pulse width mode, batch, TOF hit control (C_TOF_MULTIHIT_NO 4, C_TOF_HIT_RLS_MODE, hits).
        /// </summary>
        private static uint[] Config(uint batch = 0, uint hitControl = 0x8043, uint tmRate = 1 << 16, uint pwdMode = 3, uint amMode = 0x20000)
        {
            // 21 words: the 19 register words 0xA0..0xB2, then SHR_RCC and SHR_DEBUG. A .cfg must
            // hold exactly this many words.
            var words = new uint[21];
            words[0x5] = 0x8000;
            words[0x6] = tmRate;
            words[0x7] = 0x11000;
            // With the defaults, pulse width mode 3 sets bits 18-19 (0xC0000) and amplitude mode
            // is bit 17 (0x20000). The batch count starts at bit 13.
            words[0xA] = amMode | pwdMode << 18 | batch << 13;
            words[0x10] = hitControl;
            return words;
        }

        private static Ufc2 Board(bool lite, string folder)
        {
            var ufc = new Ufc2(lite ? new PicoProgLite(new Ufc2EvalBoard()) : new PicoProgInterface(new Ufc2EvalBoard()));
            ufc.Write(0x00, Words(Bundle));
            // Up hits of 200, 201 and 202 clock periods with 16 fractional bits. At 250 ns per
            // period these are 50000, 50250 and 50500 ns.
            ufc.Write(0x10, Words(13107200, 13172736, 13238272));
            // Down hits of 199, 200 and 201 periods, which are 49750, 50000 and 50250 ns.
            ufc.Write(0x50, Words(13041664, 13107200, 13172736));
            ufc.Write(0x90, Words(Temperature));
            ufc.HSClockFrequency();
            ufc.GuessHCO();
            // Each board logs to its own folder, so one measurement leaves exactly one .csv there.
            ufc.Logger.FolderPath = folder;
            return ufc;
        }

        private static Ufc2 Board(bool lite, uint[] config)
        {
            var ufc = Board(lite, Directory.CreateTempSubdirectory().FullName);
            // Only the 19 words 0xA0..0xB2 are written; SHR_RCC and SHR_DEBUG stay as they are.
            ufc.Write(0xA0, Words(config.Take(19).ToArray()));
            // Reloads the register view so that it decodes the words just written directly to
            // memory.
            ufc.ConfigurationRegister.Reload();
            return ufc;
        }

        private static void Measure(Ufc2 ufc)
        {
            using var newData = new ManualResetEventSlim();
            // Subscribe before starting so that the first frame cannot be missed.
            ufc.NewData += newData.Set;
            ufc.StartMeasurement(true, 1000, false);
            var came = newData.Wait(5000);
            // Measurement is stopped before the assert, so a timeout still stops it.
            ufc.StopMeasurement();
            Assert.True(came);
        }

        [Fact]
        public void Measurement_ParsesTheFrameIntoResults_AndLogsThem()
        {
            var folder = Directory.CreateTempSubdirectory().FullName;
            var cfg = Path.Combine(folder, "test.cfg");
            // .cfg layout: "org ROM_ADD_CFG", then one "equal 0x…" line per word.
            File.WriteAllLines(cfg, new[] { "org ROM_ADD_CFG" }.Concat(Config().Select(w => $"equal 0x{w:X8}")));
            var ufc = Board(false, folder);
            ufc.LoadConfig(cfg);
            ufc.WriteConfig();
            // Invariant culture writes '.' as the decimal point, so the csv fields match
            // Up.ToString(InvariantCulture).
            ufc.Logger.Locale = CultureInfo.InvariantCulture;
            ufc.Logger.AM = true;
            ufc.EnableSimpleFlowCalculation = true;
            ufc.TransducerDistance = 100;
            Assert.True(ufc.SetupMeasurement(false));

            Measure(ufc);

            var fdb = ufc.FrontendDataBuffer;
            // Up is 16388 periods × 250 = 4097000 ns and Down is 16384 × 250 = 4096000 ns, so
            // their difference is 1000 ns.
            Assert.Equal(new[] { Up, Down, Up - Down, Up + Down }, fdb.TofCalculated.Take(4).Select(i => i.Value));
            Assert.Equal(new[] { 612.5, 1279.6875, 262.5, -87.5, 87.5, -87.5 }, fdb.AMPCalculated.Take(6).Select(i => i.Value));
            // The first up hit is 200 × 250 ns and the first down hit is 199 × 250 ns; the third
            // value is their 250 ns difference.
            Assert.Equal(new[] { 50000d, 49750d, 250d, 50250d }, fdb.Data.Take(4).Select(i => i.Value));
            Assert.Equal(new[] { 0, 1, 2 }, fdb.Data.Take(3).Select(i => i.Tag));
            Assert.Equal(64d, fdb.DataZCDLVL[0].Value);
            Assert.Equal(3.3, fdb.RM_VCC, 2);
            Assert.Equal(100, fdb.RM_TM1_PT1, 3);
            Assert.Equal(0, fdb.RM_TM1_PT2, 3);
            Assert.Equal(0, fdb.RM_TM2_PT1, 3);
            Assert.Equal(50, fdb.RM_TM1_GAIN, 3);
            // Flow is distance × (up − down) / (2 × up × down) in metres and seconds. That gives
            // 0.1 × 1e-6 / (2 × 4.097e-3 × 4.096e-3) ≈ 0.00298.
            Assert.Equal(0.1 * (Up - Down) * 1e-9 / (2 * Up * 1e-9 * Down * 1e-9), ufc.CalculatedFlowRate, 9);

            var lines = File.ReadAllLines(Directory.GetFiles(folder, "*.csv").Single());
            Assert.StartsWith("# DATE=", lines[0]);
            // The header text sits on the fourth line and the first data row follows it.
            Assert.Contains(" TOF Up Multi Hit Avg [ns]", lines[3]);
            var row = lines[4].Split(';');
            Assert.Equal(new[] { Up.ToString(CultureInfo.InvariantCulture), "612.5" }, new[] { row[4], row[8] });
        }

        [Theory]
        [InlineData(false, 0u, 0x8043u, 0u, true, true)]        // PicoProg: status, bundle, 61 TOF hits each way, temperature
        [InlineData(false, 2u, 0x8043u, 0u, false, true)]       // PicoProg batch: 4 bundles, temperature at 594
        [InlineData(true, 0u, 0x8040u, 0u, false, false)]       // PicoProg Lite SingleCycle_1: status, bundle
        [InlineData(true, 0u, 0x8040u, 1u << 16, false, true)]  // SingleCycle_2: + temperature
        [InlineData(true, 0u, 0x8043u, 0u, true, false)]        // SingleCycle_3: + C_TOF_HIT_NO (3) hits up, then down
        [InlineData(true, 2u, 0x8043u, 0u, false, false)]       // BatchCycle: 4 bundles
        public void Frame_IsParsedIntoItsMembers(bool lite, uint batch, uint hitControl, uint tmRate, bool tof, bool temperature)
        {
            var ufc = Board(lite, Config(batch, hitControl, tmRate));

            Measure(ufc);

            var fdb = ufc.FrontendDataBuffer;
            Assert.Equal(Up, fdb.RM_TOF_MULTIHIT_UP_Calculated);
            Assert.True(fdb.CR_USM_HIT_CTRL.HasFlag(UltrasonicHitControlFlags.C_TOF_HIT_RLS_MODE));
            // Third hits: 202 × 250 = 50500 ns up and 201 × 250 = 50250 ns down. Both are 0 when
            // hits are not in the frame.
            Assert.Equal(tof ? new[] { 50500d, 50250d } : new[] { 0d, 0d }, new[] { fdb.TofUp[2].Value, fdb.TofDown[2].Value });
            Assert.Equal(temperature ? 100 : 0, fdb.RM_TM1_PT1, 3);
        }

        [Theory]
        [InlineData(0u, 0x20000u, false, 612.5, double.NaN, double.NaN)] // pulse widths off; amplitude less ZCL
        [InlineData(2u, 0x20000u, true, 700, 0.5, double.NaN)]           // cyclic pulse width: PW2 off; relative amplitude
        [InlineData(3u, 0u, false, double.NaN, 0.5, 0.25)]               // both pulse widths; amplitude measurement off
        public void AmplitudeAndPulseWidth_FollowTheirModes(uint pwdMode, uint amMode, bool relative, double am1, double pw1, double pw2)
        {
            var ufc = Board(false, Config(pwdMode: pwdMode, amMode: amMode));
            ufc.RelativeAmplitudeCalculation = relative;

            Measure(ufc);

            var fdb = ufc.FrontendDataBuffer;
            // double.Equals treats NaN as equal to NaN, so switched-off fields are checked in the
            // same array.
            Assert.Equal(new[] { am1, pw1, pw2 }, new[] { fdb.RM_AMPL1_UP, fdb.RM_PW1_FHL_UP, fdb.RM_PW2_FHL_UP });
        }
    }
}
