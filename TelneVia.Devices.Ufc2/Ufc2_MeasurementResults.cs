using TelneVia.Usb;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        #region Measurement Results

        /// <summary>
        /// Measured HS clock frequency [MHz].
        /// </summary>
        public double HSCLKFREQ
        {
            get { return _HSCLKFREQ; }
            set { SetProperty(ref _HSCLKFREQ, value); }
        }
        private double _HSCLKFREQ;

        /// <summary>
        /// Ideal HS clock frequency [MHz] next to the measured one (GuessHCO).
        /// </summary>
        public double GuessedHSOFrequnecy
        {
            get { return _GuessedHSOFrequnecy; }
            set { SetProperty(ref _GuessedHSOFrequnecy, value); }
        }
        private double _GuessedHSOFrequnecy;

        /// <summary>
        /// HS clock period [ns] of the calculated values: of the measured clock when
        /// ApplyCalibratedClockPeriodToCalculatedDisplayValues is set, else of the ideal clock.
        /// </summary>
        public double HS_CLOCK_PERIOD_NS
        {
            // 1000 divided by MHz gives ns, e.g. 4 MHz gives 250 ns, so HSCIdealPeriod is taken in
            // µs here. A zero HSCLKFREQ yields infinity.
            get { return ApplyCalibratedClockPeriodToCalculatedDisplayValues ? 1000d / HSCLKFREQ : 1000d * HSCIdealPeriod; }
        }

        /// <summary>
        /// Measured HS clock frequency relative to the ideal one.
        /// </summary>
        public double HSCCalibrationFactor
        {
            // This is a double division, so a GuessedHSOFrequnecy of 0 yields infinity or NaN
            // instead of throwing.
            get { return HSCLKFREQ / GuessedHSOFrequnecy; }
        }

        /// <summary>
        /// Number of recent samples of each result averaged (N_AVRG) and taken into its deviation (N_DEV).
        /// </summary>
        public int N_AVRG { get; set; } = 10;
        public int N_DEV { get; set; } = 10;

        /// <summary>
        /// "Enabled" while the temperature measurement runs (C_TM_RATE not 0), else "Disabled".
        /// </summary>
        public string C_TM_RATE_Value
        {
            get { return ConfigurationRegister.C_TM_RATE != 0 ? "Enabled" : "Disabled"; }
        }

        /// <summary>
        /// Path length between the transducers [mm].
        /// </summary>
        public uint TransducerDistance { get; set; }

        /// <summary>
        /// Flow velocity along the path [m/s] from the multi hit TOF averages: L * (t_up - t_dn) / (2 * t_up * t_dn).
        /// 0 while EnableSimpleFlowCalculation is off.
        /// </summary>
        public double CalculatedFlowRate
        {
            get
            {
                if (!EnableSimpleFlowCalculation)
                    return 0;
                var up = FrontendDataBuffer.RM_TOF_MULTIHIT_UP_Calculated;
                var down = FrontendDataBuffer.RM_TOF_MULTIHIT_DN_Calculated;
                // TransducerDistance is in mm and the TOF averages are in ns, hence the 1e-3 and
                // 1e-9 factors. Example: L = 100 mm, up = 100000 ns, down = 99990 ns gives 0.1 *
                // 10 / 19.998 ≈ 0.05 m/s. A zero up or down value yields infinity or NaN, not an
                // exception.
                return TransducerDistance * 1e-3 * (up - down) / (2 * up * down * 1e-9);
            }
        }

        #endregion
    }
}
