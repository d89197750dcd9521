namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Usb notification type.
    /// </summary>
    public enum UsbNotificationType
    {
        /// <summary>
        /// Device arrival.
        /// </summary>
        DeviceArrival = 0x8000, //DBT_DEVICEARRIVAL

        /// <summary>
        /// Device removed.
        /// </summary>
        DeviceRemoved = 0x8004 //DBT_DEVICEREMOVEDCOMPLETE
    }
}
