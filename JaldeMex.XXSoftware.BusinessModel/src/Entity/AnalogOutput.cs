using System;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Type of analog output
    /// </summary>
    public abstract class AnalogOutput : OutputSignalType
    {
        /// <summary>
        /// Gets output unit
        /// </summary>
        public string OutputUnit { get; protected set; }
    }
}
