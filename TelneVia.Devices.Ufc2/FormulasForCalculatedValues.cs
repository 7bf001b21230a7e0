using System;

namespace TelneVia.Devices.Ufc2
{
    /// <summary>
    /// Converts the raw words of the frontend data buffer into the values that are shown and logged.
    /// </summary>
    public static class FormulasForCalculatedValues
    {
        #region Constants

        /// <summary>
        /// Full scale of the 10 bit ADC of the frontend [mV] (1.4 V, as in Ufc2.DemonstratorBoardSupplyRead).
        /// </summary>
        private const double AdcFullScaleMilliVolt = 1400d;

        /// <summary>
        /// Divider of the supply voltage in front of the ADC (as in Ufc2.DemonstratorBoardSupplyRead).
        /// </summary>
        private const double SupplyDivider = 2.93d;

        /// <summary>
        /// Time values of the TDC count clock periods with 16 fractional bits.
        /// </summary>
        private const double TdcFraction = 65536d;

        /// <summary>
        /// Period of the 4 MHz frontend clock that times the temperature discharges [ns].
        /// </summary>
        private const double FrontendClockPeriodNs = 250d;

        /// <summary>
        /// Callendar-Van Dusen coefficients of a platinum sensor (IEC 60751) for 0..850 C.
        /// </summary>
        private const double PtA = 3.9083e-3, PtB = -5.775e-7;

        #endregion

        #region Ultrasonic

        /// <summary>
        /// Amplitude [mV] from the 10 bit ADC count of the amplitude measurement.
        /// </summary>
        public static double AmplitudeMeasurement(uint raw) => raw * AdcFullScaleMilliVolt / 1024d;

        /// <summary>
        /// Zero-cross level [mV] from its 10 bit DAC/ADC count.
        /// </summary>
        public static double ZeroCrossLevel(uint raw) => raw * AdcFullScaleMilliVolt / 1024d;

        /// <summary>
        /// Pulse width ratio: the width of the first-hit-level pulse relative to the width of the pulse at the zero-cross level.
        /// </summary>
        public static double PulseWidthMeasurement(double rawPulseWidth, double rawZeroCrossPulseWidth) => rawPulseWidth / rawZeroCrossPulseWidth;

        /// <summary>
        /// Time of flight [ns] of one hit: HS clock periods with 16 fractional bits.
        /// </summary>
        public static double TOF_ToTimeValueNanoSeconds(uint raw, double clockPeriodNs) => raw / TdcFraction * clockPeriodNs;

        /// <summary>
        /// Mean time of flight [ns] of the hits summed up by the chip (40 bit sum of C_TOF_MULTIHIT_NO hits).
        /// </summary>
        public static double TOF_SUM_OF_ALL_AVG(ulong multiHitSum, uint hitCount, double clockPeriodNs) => multiHitSum / TdcFraction / hitCount * clockPeriodNs;

        #endregion

        #region Supply and clock

        /// <summary>
        /// VCC [V] from the 16 bit supply ADC count.
        /// </summary>
        public static double VoltageMeasurementVCC(uint raw) => raw * SupplyDivider * AdcFullScaleMilliVolt / 1000d / 1024d;

        /// <summary>
        /// VDD [V] from its 16 bit ADC count, measured through the same divider as VCC.
        /// </summary>
        public static double VoltageMeasurementVDD(uint raw) => raw * SupplyDivider * AdcFullScaleMilliVolt / 1000d / 1024d;

        /// <summary>
        /// Measured HS clock frequency [MHz] from the calibration count (as Ufc2.HSClockFrequency).
        /// </summary>
        public static double HighSpeedClockCalibration(uint raw) => raw / 8e6;

        #endregion

        #region Temperature

        /// <summary>
        /// Discharge time [ns] of a raw temperature word: 4 MHz frontend clock periods with 16 fractional bits.
        /// </summary>
        public static double TemperatureMeasurement(double raw) => raw / TdcFraction * FrontendClockPeriodNs;

        /// <summary>
        /// Discharge time share of the port switch on-resistance (RDSON): the reference discharged through
        /// two switches (rdson) less the reference discharged through one switch (reference).
        /// </summary>
        public static double TemperatureRDSONCorrection1(double rdson, double reference) => rdson - reference;

        /// <summary>
        /// Schmitt trigger delay: the port and the reference measured alone carry it twice, measured in series (gain) once.
        /// </summary>
        public static double TemperatureSchmittTrigerDelayCompensation(double gain, double port, double reference) => port + reference - gain;

        /// <summary>
        /// Discharge time of the reference resistor alone: less the switch on-resistance and the Schmitt trigger delay.
        /// </summary>
        public static double TemperatureReferencePortDischargeTime(double reference, double rdson, double schmittDelay) => reference - rdson - schmittDelay;

        /// <summary>
        /// Discharge time of the sensor at a measure port alone: less the switch on-resistance and the Schmitt trigger delay.
        /// </summary>
        public static double TemperatureMeasurePort1DischargeTime(double port, double rdson, double schmittDelay) => port - rdson - schmittDelay;

        /// <summary>
        /// Temperature [C] of a platinum sensor whose R0 equals the reference resistor (PT1000 against 1 kOhm):
        /// R/R0 = sensor time / reference time, solved with Callendar-Van Dusen.
        /// </summary>
        public static double TemperatureCalculation1(double sensorTime, double referenceTime)
            => (-PtA + Math.Sqrt(PtA * PtA - 4 * PtB * (1 - sensorTime / referenceTime))) / (2 * PtB);

        /// <summary>
        /// Temperature [C] of a port: the mean of both measure sequences when two are run (C_TM_SQC_NO), else the first.
        /// </summary>
        public static double TemperatureCalculation2(double sequence1, double sequence2, Ufc2.FrontEndControlFlags flags)
            => flags.HasFlag(Ufc2.FrontEndControlFlags.C_TM_SQC_NO) ? (sequence1 + sequence2) / 2 : sequence1;

        #endregion
    }
}
