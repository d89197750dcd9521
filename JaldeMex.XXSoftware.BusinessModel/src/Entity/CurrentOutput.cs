using System;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Type of Analog Current Output
    /// </summary>
    public class CurrentOutput : AnalogOutput
    {
        /// <summary>
        /// Current outputs always report in milliamperes.
        /// </summary>
        public CurrentOutput()
        {
            this.OutputUnit = "mA";
        }
    }
}
