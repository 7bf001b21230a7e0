/*
 * Reports a USB exception as an error through the notification service. The message text is looked
 * up under a key built from the last two parts of the code's type name plus the code value, so
 * Ns.Device.ErrorCode with value Timeout gives Device.ErrorCode.Timeout.
 */
using TelneVia.Common.Localization;
using TelneVia.Common.Services.Interfaces;
using TelneVia.Usb;
using System;
using System.Linq;

namespace TelneVia.Ufc2DemoSoftware.Extensions.NotificationServiceExtensions;

internal static class NotificationServiceExtensions
{
    public static void UsbException(this INotificationService service, TelneViaUsbException usbEx, string caption = "Error")
    {
        var usbExceptionType = usbEx.Code.GetType().ToString().Replace('+', '.');
        if (usbExceptionType.Contains("."))
        {
            string[] splitType = usbExceptionType.Split('.');
            if (splitType.Length > 2)
            {
                usbExceptionType = $"{splitType[splitType.Length - 2]}.{splitType.Last()}";
            }
        }

        string messageText = LocalizationProvider.Localize($"{usbExceptionType}.{usbEx.Code}");
        // The exception's own message is added after a blank line only when it is not blank and
        // differs from the code's name. This keeps a message that just repeats the code from being
        // shown twice.
        if (!string.IsNullOrWhiteSpace(usbEx.Message))
        {
            if (usbEx.Message != usbEx.Code.ToString())
            {
                messageText += Environment.NewLine + Environment.NewLine + usbEx.Message;
            }
        }


        service.Error(messageText, caption);
    }
}
