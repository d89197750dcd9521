using System;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Describes method to get usb notification informations.
    /// </summary>
    public interface IUsbNotificationService
    {
        /// <summary>
        /// Occurs when [usb notification event].
        /// </summary>
        event EventHandler<UsbNotificationArgs> UsbNotificationEvent;

        /// <summary>
        /// Starts the hook windows message with WM_DEVICECHANGE.
        /// </summary>
        void Start();
    }
}
