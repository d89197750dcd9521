/*
 * Event data carrying a UsbNotificationType value; the private setter fixes it at construction, so
 * handlers only read it.
 */
using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class UsbNotificationArgs : EventArgs
    {
        public UsbNotificationType Value { get; private set; }

        public UsbNotificationArgs(UsbNotificationType value)
        {
            this.Value = value;
        }
    }
}
