// Stand-in for TelneVia.Usb.Chip of the maker's TelneVia.Usb library (not available anywhere):
// a chip behind a PicoProg interface, its RAM access and its measurement loop.
using System;
using System.Threading;
using At2Tools.Data;
using At2Tools.Scheduling;

namespace TelneVia.Usb
{
    public abstract class Chip : BindableBase
    {
        /// <summary>
        /// Remote command words of the RAM access (opcode in the upper 6 bits, word address in the lower 10).
        /// </summary>
        private const ushort RamWriteCommand = 52 << 10, RamReadCommand = 56 << 10;

        protected PicoProgInterface pp;
        protected TimeScheduler ts = new TimeScheduler();

        private readonly object measurementLock = new object();
        private Thread measurementThread;
        private volatile bool measurementIsRunning;
        private ChipType chipType;

        public event Action NewData;
        public event Action Disconnected;

        protected Chip(PicoProgInterface pp)
        {
            this.pp = pp;
            pp.Disconnected += () => Disconnected?.Invoke();
        }

        public PicoProgInterface PicoProgInterface => pp;

        public ChipType ChipType
        {
            get { return chipType; }
            set { SetProperty(ref chipType, value); }
        }

        public bool MeasurementIsRunning => measurementIsRunning;

        /// <summary>
        /// Reads length bytes of chip RAM from the given word address on.
        /// </summary>
        public byte[] Read(ushort address, ushort length)
        {
            return pp.Read((ushort)(RamReadCommand | address), null, length);
        }

        /// <summary>
        /// Writes the data into chip RAM from the given word address on. The mask names the bits of each
        /// 16 bit half word that are written; the other bits keep their content.
        /// </summary>
        public void Write(ushort address, byte[] data, int mask = 0xFFFF)
        {
            if ((mask & 0xFFFF) != 0xFFFF)
            {
                var current = Read(address, (ushort)data.Length);
                data = (byte[])data.Clone();
                for (int i = 0; i < data.Length; i++)
                {
                    var byteMask = (byte)(i % 2 == 0 ? mask >> 8 : mask);
                    data[i] = (byte)((data[i] & byteMask) | (current[i] & ~byteMask));
                }
            }
            pp.Write((ushort)(RamWriteCommand | address), data);
        }

        /// <summary>
        /// Starts the measurement. With updateInternal a background loop calls MeasurementUpdate every
        /// targetInterval milliseconds (timed by the TimeScheduler with highAccruacy); else the caller does.
        /// </summary>
        /// <returns>the update interval in milliseconds</returns>
        public virtual int StartMeasurement(bool updateInternal = false, int targetInterval = 1000, bool highAccruacy = false)
        {
            measurementIsRunning = true;
            if (updateInternal)
            {
                measurementThread = new Thread(() =>
                {
                    while (measurementIsRunning)
                    {
                        MeasurementUpdate();
                        if (highAccruacy)
                            ts.AccurateSleep(targetInterval);
                        else
                            Thread.Sleep(targetInterval);
                    }
                }) { IsBackground = true, Name = "Measurement" };
                measurementThread.Start();
            }
            return targetInterval;
        }

        public virtual void StopMeasurement()
        {
            measurementIsRunning = false;
            if (measurementThread != null && measurementThread != Thread.CurrentThread)
                measurementThread.Join();
            measurementThread = null;
        }

        /// <summary>
        /// Reads the measurement data once while the measurement runs.
        /// </summary>
        /// <returns>true if new data was read</returns>
        public bool MeasurementUpdate()
        {
            lock (measurementLock)
            {
                return measurementIsRunning && InternalMeasurementUpdate(out _);
            }
        }

        protected abstract bool InternalMeasurementUpdate(out double sync);

        /// <summary>
        /// Raises NewData: the chip's data was updated.
        /// </summary>
        protected void OnNewData()
        {
            NewData?.Invoke();
        }
    }
}
