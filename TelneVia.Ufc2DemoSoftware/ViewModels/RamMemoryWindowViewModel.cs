/*
 * Reads and writes a 4-byte value at a byte address on the selected device. The address, the write
 * value and the read result can be edited or shown as hexadecimal or decimal text. Each number has
 * a backing property and a text property: the text getters format through ToText, the setters
 * parse with ToNumberStyles, and changing a format re-announces the matching text. Reading stores
 * the raw bytes in ReadData and writing sends WriteValue as bytes. Device errors are logged and
 * reported through the notification service instead of propagating.
 */
using System;
using System.Globalization;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;

using TelneVia.Common.Services.Interfaces;
using TelneVia.Common.Commands;
using System.Windows;
using At2Tools.Shepherd.Logging;
using TelneVia.Ufc2DemoSoftware.Extensions.NotificationServiceExtensions;
using TelneVia.Usb;
using TelneVia.Devices.Ufc2;
using TelneVia.Ufc2DemoSoftware.Models;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    public class RamMemoryWindowViewModel : DeviceInterfaceViewModelBase, IRamMemoryWindowViewModel
    {
        private bool isRam = true;
        public bool IsRam
        {
            get => isRam;
            set
            {
                // IsFwd is announced as well because it is the same flag inverted; setting IsFwd
                // routes through here.
                SetProperty(ref isRam, value);
                OnPropertyChanged(nameof(IsFwd));
            }
        }

        public bool IsFwd { get => !isRam; set => IsRam = !value; }

        private byte address;
        public byte Address { get => address; set => SetProperty(ref address, value); }

        private uint writeValue;
        public uint WriteValue
        {
            get => writeValue;
            set
            {
                SetProperty(ref writeValue, value);
                // Announcing the text keeps the formatted view in step when the number is set from
                // code, such as by ReadToWriteCommand.
                OnPropertyChanged(nameof(WriteValueText));
            }
        }

        private byte[] readData;
        public byte[] ReadData
        {
            get => readData;
            set
            {
                SetProperty(ref readData, value);
                OnPropertyChanged(nameof(ReadDataText));
            }
        }

        private NumericInputFormat addressFormat = NumericInputFormat.Hexadecimal;
        public NumericInputFormat AddressFormat
        {
            get => addressFormat;
            set
            {
                SetProperty(ref addressFormat, value);
                OnPropertyChanged(nameof(AddressText));
            }
        }

        private NumericInputFormat readFormat = NumericInputFormat.Hexadecimal;
        public NumericInputFormat ReadFormat
        {
            get => readFormat;
            set
            {
                SetProperty(ref readFormat, value);
                OnPropertyChanged(nameof(ReadDataText));
            }
        }

        private NumericInputFormat writeFormat = NumericInputFormat.Hexadecimal;
        public NumericInputFormat WriteFormat
        {
            get => writeFormat;
            set
            {
                SetProperty(ref writeFormat, value);
                OnPropertyChanged(nameof(WriteValueText));
            }
        }

        // a text that is no number in the chosen format throws: the binding refuses it and the last good value stays
        public string AddressText { get => ToText(Address, AddressFormat, 2); set => Address = byte.Parse(value, ToNumberStyles(AddressFormat)); }

        /// <summary>
        /// In hex, "FF" parses to 255 and shows back as "000000FF". A value above uint.MaxValue
        /// throws, as does hex "100" (256) for the byte Address. HexNumber does not accept a 0x
        /// prefix.
        /// </summary>
        public string WriteValueText { get => ToText(WriteValue, WriteFormat, 8); set => WriteValue = uint.Parse(value, ToNumberStyles(WriteFormat)); }

        /// <summary>
        /// Empty before the first read; afterwards the bytes read are turned into a uint by the
        /// ToUInt32 extension and shown with 8 hex digits or in decimal.
        /// </summary>
        public string ReadDataText => ReadData == null ? string.Empty : ToText(ReadData.ToUInt32(), ReadFormat, 8);

        private uint status;
        public uint Status { get => status; set => SetProperty(ref status, value); }

        private DelegateCommand readRamCommand;
        /// <summary>
        /// Read and write need only a real device; unlike the base commands they stay enabled
        /// during a measurement.
        /// </summary>
        public DelegateCommand ReadRamCommand => readRamCommand ?? (readRamCommand = new DelegateCommand(this.ExecuteReadRamCommand, () => (DeviceInterface != null) && (!IsDummy)));

        private DelegateCommand writeRamCommand;
        public DelegateCommand WriteRamCommand => writeRamCommand ?? (writeRamCommand = new DelegateCommand(this.ExecuteWriteRamCommand, () => (DeviceInterface != null) && (!IsDummy)));

        private DelegateCommand readToWriteCommand;
        /// <summary>
        /// Copies the last value read into the write field, or 0 when nothing has been read yet;
        /// the WriteValue setter then refreshes WriteValueText.
        /// </summary>
        public DelegateCommand ReadToWriteCommand => readToWriteCommand ?? (readToWriteCommand = new DelegateCommand( ()=> WriteValue = ReadData?.ToUInt32() ?? 0 ));


        protected IDialogService DialogService { get; private set; }
        protected INotificationService NotificationService { get; private set; }
       

        public RamMemoryWindowViewModel(IDeviceService deviceService, IAssemblyInfoService assemblyInfoService, IHelpService helpService, INotificationService notificationService,
            IDialogService dialogService)
            :
            base(deviceService, assemblyInfoService, helpService)
        {
            DialogService = dialogService;
            NotificationService = notificationService;

            // DeviceInterface is already set by the base constructor, so these first queries see
            // the current device.
            ReadRamCommand.RaiseCanExecuteChanged();
            WriteRamCommand.RaiseCanExecuteChanged();
        }

        protected override void OnDeviceChanged(object sender, EventArgs e)
        {
            base.OnDeviceChanged(sender, e);
            ReadRamCommand.RaiseCanExecuteChangedDispatched();
            WriteRamCommand.RaiseCanExecuteChangedDispatched();
        }


        /// <summary>
        /// Decimal input uses NumberStyles.Integer, which allows surrounding whitespace and a
        /// leading sign; a minus value such as "-1" still fails to parse into byte or uint.
        /// </summary>
        private static NumberStyles ToNumberStyles(NumericInputFormat format) => format == NumericInputFormat.Hexadecimal ? NumberStyles.HexNumber : NumberStyles.Integer;

        /// <summary>
        /// hexDigits pads with zeros: 0x1A with 2 digits gives "1A" and 5 with 8 digits gives
        /// "00000005"; decimal output ignores the width.
        /// </summary>
        private static string ToText(uint value, NumericInputFormat format, int hexDigits) => format == NumericInputFormat.Hexadecimal ? value.ToString("X" + hexDigits) : value.ToString();

        private void ExecuteReadRamCommand()
        {
            try
            { 
                // Address is widened to ushort for the device call and 4 bytes are read; assigning
                // ReadData refreshes ReadDataText.
                ReadData = DeviceInterface.Read((ushort)Address, 4);
            }
            catch (TelneViaUsbException exc)
            {
                // USB errors get their own notification, and C# requires this specific catch to
                // come before the general one.
                Log.Exception(exc);
                NotificationService.UsbException(exc);
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
                NotificationService.Exception(exc);
            }
        }

        private void ExecuteWriteRamCommand()
        {
            try
            {
                // Uses the field writeValue, the same number WriteValueText shows;
                // Ufc2.ToByteParam turns it into the bytes sent.
                DeviceInterface.Write((ushort)Address, Ufc2.ToByteParam(writeValue));
            }
            catch (TelneViaUsbException exc)
            {
                Log.Exception(exc);
                NotificationService.UsbException(exc);
            }
            catch (Exception exc)
            {
                Log.Exception(exc);
                NotificationService.Exception(exc);
            }
        }

    }
}
