namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Represent analog output voltage type
    /// </summary>
    public class VoltageOutput : AnalogOutput
    {
        public VoltageOutput()
        {
            // Voltage outputs always report in volts.
            this.OutputUnit = "V";
        }
    }
}
