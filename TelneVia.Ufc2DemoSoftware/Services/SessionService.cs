/*
 * Loads and saves device sessions through DeviceSession and turns failures into logged exceptions
 * and a result value. Load returns null when no device is given or when the user declines a retry
 * after a chip-type error. It returns false when the file is missing or any exception escapes, and
 * otherwise the result of DeviceSession.Load. Save returns true only when DeviceSession.Save
 * completes without throwing.
 */
using System;
using System.IO;
using TelneVia.Common.Services.Interfaces;
using TelneVia.Devices.Ufc2;
using TelneVia.Ufc2DemoSoftware.Localization;
using TelneVia.Ufc2DemoSoftware.Models;
using TelneVia.Ufc2DemoSoftware.Services.Interfaces;
using TelneVia.Usb;

namespace TelneVia.Ufc2DemoSoftware.Services
{
    public class SessionService : ISessionService
    {
        private INotificationService NotificationService { get; }
        private IDialogService DialogService { get; }

        public SessionService(INotificationService notificationService, IDialogService dialogService)
        {
            NotificationService = notificationService;
            DialogService = dialogService;
        }

        public bool? Load(Ufc2 deviceInterface, string filePath)
        {
            if (deviceInterface != null)
            {
                try
                {
                    if (File.Exists(filePath))
                    {
                        DeviceSession session = new DeviceSession(deviceInterface, filePath);
                        try
                        {
                            return session.Load();
                        }
                        catch (TelneViaUsbException x)
                        {
                            // On this error code the user is asked to confirm, and on yes the same
                            // session is loaded a second time. If that retry throws, the outer
                            // handlers log it and return false.
                            if (x.Code == TelneViaUsbException.ErrorCode.CHIP_TYPE_NOT_RESPONDING)
                            {
                                if (DialogService.Confirm(Strings.DialogLoadSessionChipTypeMismatchMessage,
                                    Strings.DialogLoadSessionChipTypeMismatchTitle))
                                {
                                    return session.Load();
                                }
                                return null;
                            }
                            // Any other USB error goes to the outer catch, which logs it and
                            // returns false.
                            throw x;
                        }
                    }
                    // Reached only when the file does not exist; the user is notified with the
                    // missing path.
                    NotificationService.Error(string.Format(Strings.ErrorFileNotFoundMessage, filePath), Strings.ErrorFileNotFoundTitle);
                    return false;
                }
                catch (TelneViaUsbException x)
                {
                    At2Tools.Shepherd.Logging.Log.Exception(x);
                    return false;
                }
                catch (Exception x)
                {
                    At2Tools.Shepherd.Logging.Log.Exception(x);
                    return false;
                }
            }
            return null;
        }

        /// <summary>
        /// There is no file-existence check here. A null device returns false without logging, and
        /// any exception is logged and also yields false.
        /// </summary>
        public bool Save(Ufc2 deviceInterface, string filePath)
        {
            if (deviceInterface != null)
            {
                try
                {
                    DeviceSession session = new DeviceSession(deviceInterface, filePath);
                    session.Save();
                    return true;
                }
                catch (Exception x)
                {
                    At2Tools.Shepherd.Logging.Log.Exception(x);
                }
            }
            return false;
        }
    }
}
