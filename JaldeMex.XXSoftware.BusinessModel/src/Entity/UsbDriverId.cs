/*
 * USB identifiers for the box; VendorID and ProductID are the integer forms of BoxDriverId's VID
 * and PID.
 */
namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    public class UsbDriverId
    {
        public const string Guid = @"A5DCBF10-6530-11D2-901F-00C04FB951ED";
        public const string BoxDriverId = @"VID_16DE&PID_0088";
        public const int VendorID = 0x16DE;
        public const int ProductID = 0x0088;
    }
}
