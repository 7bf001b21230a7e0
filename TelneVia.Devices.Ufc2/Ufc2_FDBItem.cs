using System;
using System.Collections.Generic;
using System.Linq;
using At2Tools.Data;
using TelneVia.Usb;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        /// <summary>
        /// One result of the frontend data buffer as the main window shows it: its latest value and, over the
        /// latest samples, its average and deviation.
        /// </summary>
        public class FDBItem : BindableBase
        {
            #region Variable

            private double _Value;
            private double _Period;
            /// <summary>
            /// NaN until an Update finds samples.
            /// </summary>
            private double _Average = double.NaN;
            private double _Deviation = double.NaN;

            /// <summary>
            /// Samples taken whenever Value is set, the latest last.
            /// </summary>
            private readonly List<double> samples = new List<double>();
            /// <summary>
            /// With the default of 1, only the latest sample is kept until Clear sets larger
            /// windows.
            /// </summary>
            private int nAvrg = 1;
            private int nDev = 1;

            #endregion

            #region Properties

            /// <summary>
            /// Latest value; setting it takes a sample.
            /// </summary>
            public double Value
            {
                get { return _Value; }
                set
                {
                    SetProperty(ref _Value, value);
                    // Every set takes a sample, even when the value equals the previous one.
                    samples.Add(value);
                    Trim();
                }
            }

            /// <summary>
            /// Distance to the previous hit [ns] (TOF hits only).
            /// </summary>
            public double Period
            {
                get { return _Period; }
                set { SetProperty(ref _Period, value); }
            }

            /// <summary>
            /// Average over the last N_AVRG samples (as of the last Update).
            /// </summary>
            public double Average
            {
                get { return _Average; }
                private set { SetProperty(ref _Average, value); }
            }

            /// <summary>
            /// Standard deviation over the last N_DEV samples (as of the last Update).
            /// </summary>
            public double Deviation
            {
                get { return _Deviation; }
                private set { SetProperty(ref _Deviation, value); }
            }

            public string DisplayName { get; }

            /// <summary>
            /// Position of the item in its list, from 1 on.
            /// </summary>
            public int Number { get; }

            /// <summary>
            /// Group of the item: TOF hits 0 = up, 1 = down, 2 = diff; temperature words 1/2 = task (port) 1/2.
            /// </summary>
            public int Tag { get; }

            #endregion

            public FDBItem(string displayName, int number, int tag = 0)
            {
                DisplayName = displayName;
                Number = number;
                Tag = tag;
            }

            #region Functions

            public string ValueString(IFormatProvider locale)
            {
                return Value.ToString(locale);
            }

            /// <summary>
            /// Keeps only the last nAvrg samples for the average and the last nDev for the deviation (0, 0 empties them).
            /// </summary>
            public void Clear(int nAvrg, int nDev)
            {
                // Kept samples stay; only the windows change, and the oldest beyond the larger one
                // are dropped.
                this.nAvrg = nAvrg;
                this.nDev = nDev;
                Trim();
            }

            /// <summary>
            /// Recomputes average and deviation from the kept samples and tells the bindings.
            /// </summary>
            public void Update()
            {
                // TakeLast returns all kept samples when there are fewer than the window.
                var avrg = samples.TakeLast(nAvrg).ToList();
                var dev = samples.TakeLast(nDev).ToList();
                // The mean comes from the deviation window, not the average window, so Deviation
                // measures spread about its own samples.
                var mean = dev.Count > 0 ? dev.Average() : double.NaN;
                Average = avrg.Count > 0 ? avrg.Average() : double.NaN;
                // Population deviation (divides by n): samples 1 and 3 give mean 2 and deviation
                // 1; a single sample gives 0.
                Deviation = dev.Count > 0 ? Math.Sqrt(dev.Average(s => (s - mean) * (s - mean))) : double.NaN;
                // Raised for Value so bindings refresh even where SetProperty skipped an unchanged
                // value.
                OnPropertyChanged(nameof(Value));
            }

            private void Trim()
            {
                // Keeps the larger window: nAvrg 10 and nDev 4 keep the last 10 samples.
                var keep = Math.Max(nAvrg, nDev);
                if (samples.Count > keep)
                    samples.RemoveRange(0, samples.Count - keep);
            }

            #endregion
        }
    }
}
