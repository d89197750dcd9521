using System;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Type of output Bus CAN J1939
    /// </summary>
    public class CAN_J1939_Output : BusOutput
    {}
}
