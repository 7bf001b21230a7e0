using System.Collections.ObjectModel;
using System.Linq;
using TelneVia.Usb;

namespace TelneVia.Devices.Ufc2
{
    public partial class Ufc2 : Chip
    {
        #region Properties

        /// <summary>
        /// The device manager of the UFC2 boards plugged in, shared by the whole program.
        /// </summary>
        public static DeviceManager SharedDeviceManager
        {
            get { return _SharedDeviceManager.Value; }
        }

        #endregion
    }

    /// <summary>
    /// Keeps a Ufc2 device for each PicoProg interface that TelneVia.Usb reports as plugged in.
    /// </summary>
    public class DeviceManager
    {
        /// <summary>
        /// The UFC2 devices of the boards plugged in.
        /// </summary>
        public ObservableCollection<Ufc2> Devices { get; } = new ObservableCollection<Ufc2>();

        /// <summary>
        /// If set, a device whose board reports Disconnected is removed from Devices.
        /// </summary>
        public bool AutoRemoveZombies { get; set; }

        /// <summary>
        /// The PicoProg firmware file of the program.
        /// </summary>
        public string FirmwarePath { get; set; }

        public DeviceManager()
        {
            // Devices already holds a device for every interface plugged in when construction
            // ends.
            AddNewInterfaces();
        }

        /// <summary>
        /// Looks for boards plugged in since, to replace a dummy device.
        /// </summary>
        /// <returns>the first device on a board, or null if there is none</returns>
        public Ufc2 TryReplaceDummy()
        {
            AddNewInterfaces();
            // Dummy devices may sit in Devices; only one backed by a board is returned.
            return Devices.FirstOrDefault(d => !d.IsDummy);
        }

        /// <summary>
        /// Adds a device for each interface reported that has none yet.
        /// </summary>
        private void AddNewInterfaces()
        {
            foreach (var pp in PicoProgInterface.GetConnectedInterfaces())
            {
                // Skips interfaces that already have a device, so repeated calls add no
                // duplicates.
                if (Devices.Any(d => d.PicoProgInterface == pp))
                    continue;
                var device = new Ufc2(pp);
                // The handler captures this device, so only this one is removed.
                device.Disconnected += () =>
                {
                    // Read when the board disconnects, so setting the flag later also covers
                    // devices added before.
                    if (AutoRemoveZombies)
                        Devices.Remove(device);
                };
                Devices.Add(device);
            }
        }
    }
}
