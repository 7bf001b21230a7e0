/*
 * Lets the view edit the device configuration register and compare it with its copy read back from
 * device RAM. ConfigRegisterPair joins the device's ConfigurationRegister with a
 * ConfigurationRegisterMemory built over a fresh memory buffer. The pair is rebuilt when a device
 * is present at construction or after a device change. The three commands act on a pair passed
 * from the view: reload the RAM copy, commit the UI register and then reload, or reload and copy
 * RAM into the UI. Device errors are logged and reported, not rethrown.
 */
using System;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;

using TelneVia.Common.Services.Interfaces;
using TelneVia.Common.Commands;
using System.Windows;
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Devices.Ufc2;
using At2Tools.Shepherd.Logging;
using TelneVia.Ufc2DemoSoftware.Extensions.NotificationServiceExtensions;
using TelneVia.Usb;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    public class RegistersWindowViewModel : DeviceInterfaceViewModelBase, IRegistersWindowViewModel
    {
        private DelegateCommand<UiRamRegisterPair> reloadRamRegistersCommand;
        /// <summary>
        /// All three need a real device and ignore IsMeasuring; the pair argument is not checked
        /// here.
        /// </summary>
        public DelegateCommand<UiRamRegisterPair> ReloadRamRegistersCommand => reloadRamRegistersCommand ?? (reloadRamRegistersCommand = new DelegateCommand<UiRamRegisterPair>(this.ExecuteReloadRamRegistersCommand, (UiRamRegisterPair registerPair) => (DeviceInterface != null) && (!IsDummy)));

        private DelegateCommand<UiRamRegisterPair> writeAllToRamCommand;
        public DelegateCommand<UiRamRegisterPair> WriteAllToRamCommand => writeAllToRamCommand ?? (writeAllToRamCommand = new DelegateCommand<UiRamRegisterPair>(this.ExecuteWriteAllToRamCommand, (UiRamRegisterPair registerPair) => (DeviceInterface != null) && (!IsDummy)));

        private DelegateCommand<UiRamRegisterPair> readAndTransferCommand;
        public DelegateCommand<UiRamRegisterPair> ReadAndTransferCommand => readAndTransferCommand ?? (readAndTransferCommand = new DelegateCommand<UiRamRegisterPair>(this.ExecuteReadAndTransferCommand, (UiRamRegisterPair registerPair) => (DeviceInterface != null) && (!IsDummy)));


        private UiRamRegisterPair configRegisterPair;
        public UiRamRegisterPair ConfigRegisterPair { get => configRegisterPair; set => SetProperty(ref configRegisterPair, value); }

        protected IDialogService DialogService { get; private set; }
        protected INotificationService NotificationService { get; private set; }

        public RegistersWindowViewModel(IDeviceService deviceService, IAssemblyInfoService assemblyInfoService, IHelpService helpService, INotificationService notificationService,
            IDialogService dialogService)
            :
            base(deviceService, assemblyInfoService, helpService)
        {
            DialogService = dialogService;
            NotificationService = notificationService;

            // The base constructor has already set DeviceInterface, so the pair can be built right
            // away.
            InitializeRegisters();
        }

        protected override void OnDeviceChanged(object sender, EventArgs e)
        {
            base.OnDeviceChanged(sender, e);
            // Replaces the pair on the UI thread and waits for it, so the new pair is in place
            // before the commands are re-queried.
            Application.Current.Dispatcher.Invoke(() =>
            InitializeRegisters());

            ReloadRamRegistersCommand.RaiseCanExecuteChangedDispatched();
            WriteAllToRamCommand.RaiseCanExecuteChangedDispatched();
            ReadAndTransferCommand.RaiseCanExecuteChangedDispatched();
        }

        protected void InitializeRegisters()
        {
            // With no device, the previous pair is left as it was instead of being cleared.
            if(DeviceInterface != null)
            {
                // Each rebuild makes a new buffer and RAM register for the current device, so both
                // halves of the pair refer to the same device.
                Ufc2.MemoryDataBuffer memBuffer = new Ufc2.MemoryDataBuffer(0xFF);
                ConfigRegisterPair = new UiRamRegisterPair { UiRegister = DeviceInterface.ConfigurationRegister, RamRegister = new Ufc2.ConfigurationRegisterMemory(DeviceInterface, memBuffer) };
            }
        }

        private void ExecuteReloadRamRegistersCommand(UiRamRegisterPair registerPair)
        {
            try
            {
                // A null pair throws NullReferenceException, which the general catch logs and
                // reports; a null RamRegister is skipped.
                registerPair.RamRegister?.Reload();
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

        private void ExecuteWriteAllToRamCommand(UiRamRegisterPair registerPair)
        {
            try
            {
                // Commit first, then reload, so the RAM copy shows what the device holds after the
                // write.
                registerPair.UiRegister?.Commit();
                registerPair.RamRegister?.Reload();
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

        private void ExecuteReadAndTransferCommand(UiRamRegisterPair registerPair)
        {
            try
            {
                if (registerPair.RamRegister != null)
                {
                    // Reload must come before the copy; otherwise the UI would receive the RAM
                    // copy from the previous reload.
                    registerPair.RamRegister.Reload();
                    registerPair.CopyFromRamToUi();
                }
            }
            catch (TelneViaUsbException exc)
            {
                // Same handling as the other commands: USB errors are reported through
                // UsbException, anything else through Exception.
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
