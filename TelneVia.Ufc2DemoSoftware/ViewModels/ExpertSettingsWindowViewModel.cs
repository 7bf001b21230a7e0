/*
 * Exposes two expert device operations, a reset-management request and a measure-mode control
 * request, as commands on top of the shared device view model. Both commands take a nullable
 * parameter from the view. They are enabled only for a real device, and they forward non-null
 * values to IDeviceService. Their availability is queried once at construction and again on every
 * device change.
 */
using System;
using TelneVia.Ufc2DemoSoftware.ViewModels.Interfaces;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;

using TelneVia.Common.Services.Interfaces;
using TelneVia.Common.Commands;
using System.Windows;
using At2Tools.Data;
using TelneVia.Devices.Ufc2;

namespace TelneVia.Ufc2DemoSoftware.ViewModels
{
    public class ExpertSettingsWindowViewModel: DeviceInterfaceViewModelBase, IExpertSettingsWindowViewModel
    {
        private bool isUnlocked;
        /// <summary>
        /// IsUnlocked, IsInvalid and the two parameter properties are plain bindable values; the
        /// commands get their parameter from the view, not from these properties.
        /// </summary>
        public bool IsUnlocked { get => isUnlocked; set => SetProperty(ref isUnlocked, value); }

        private bool isInvalid;
        public bool IsInvalid { get => isInvalid; set => SetProperty(ref isInvalid, value); }

        private Ufc2.ResetManagementRequestParams resetManagementRequestParams;
        public Ufc2.ResetManagementRequestParams ResetManagementRequestParams { get => resetManagementRequestParams; set => SetProperty(ref resetManagementRequestParams, value); }

        private Ufc2.MeasureModeControlParams measurementModeControlParams = Ufc2.MeasureModeControlParams.Commit;
        public Ufc2.MeasureModeControlParams MeasurementModeControlParams { get => measurementModeControlParams; set => SetProperty(ref measurementModeControlParams, value); }


        private DelegateCommand<Ufc2.ResetManagementRequestParams?> resetManagementRequestCommand;
        public DelegateCommand<Ufc2.ResetManagementRequestParams?> ResetManagementRequestCommand
        {
            get
            {
                // The check ignores its argument and does not read IsMeasuring, so the request can
                // be sent during a measurement; the same holds for the measure-mode command below.
                return resetManagementRequestCommand ?? (resetManagementRequestCommand = new DelegateCommand<Ufc2.ResetManagementRequestParams?>(this.ExecuteResetManagementRequestCommand, (Ufc2.ResetManagementRequestParams? requestParams) =>{ return (DeviceInterface != null) && ( ! IsDummy); }));
            }
        }

        private DelegateCommand<Ufc2.MeasureModeControlParams?> measurementModeControlCommand;
        public DelegateCommand<Ufc2.MeasureModeControlParams?> MeasurementModeControlCommand
        {
            get
            {
                return measurementModeControlCommand ?? (measurementModeControlCommand = new DelegateCommand<Ufc2.MeasureModeControlParams?>(this.ExecuteMeasureModeControlCommand, (Ufc2.MeasureModeControlParams? requestParams) => { return (DeviceInterface != null) && (!IsDummy); }));
            }
        }

        protected INotificationService NotificationService { get; private set; }
        protected IDialogService DialogService { get; private set; }

        public ExpertSettingsWindowViewModel(IDeviceService deviceService, IAssemblyInfoService assemblyInfoService, IHelpService helpService, INotificationService notificationService,
            IDialogService dialogService)
            :
            base(deviceService, assemblyInfoService, helpService)
        {
            NotificationService = notificationService;
            DialogService = dialogService;

            // The base constructor has already assigned DeviceInterface, so this first query
            // reflects the current device.
            ResetManagementRequestCommand.RaiseCanExecuteChanged();
            MeasurementModeControlCommand.RaiseCanExecuteChanged();

        }

        /// <summary>
        /// Base first, so DeviceInterface and IsDummy are current before these commands are
        /// re-queried through the dispatcher.
        /// </summary>
        protected override void OnDeviceChanged(object sender, EventArgs e)
        {
            base.OnDeviceChanged(sender, e);
            ResetManagementRequestCommand.RaiseCanExecuteChangedDispatched();
            MeasurementModeControlCommand.RaiseCanExecuteChangedDispatched();
        }

        

        

        private void ExecuteResetManagementRequestCommand(Ufc2.ResetManagementRequestParams? requestParams)
        {
            // A null parameter is ignored without notice; otherwise the nullable is unwrapped and
            // sent.
            if (requestParams != null)
                DeviceService.ResetManagementRequest((Ufc2.ResetManagementRequestParams)requestParams);
        }

        private void ExecuteMeasureModeControlCommand(Ufc2.MeasureModeControlParams? requestParams)
        {
            if (requestParams != null)
                DeviceService.MeasurementModeControl((Ufc2.MeasureModeControlParams)requestParams);
        }

        protected override void OnMeasurementStateChanged(object sender, EventArgs e)
        {
            // Adds nothing to the base handling, which re-reads IsMeasuring and refreshes the MCT
            // text.
            base.OnMeasurementStateChanged(sender, e);
        }
    }
}
