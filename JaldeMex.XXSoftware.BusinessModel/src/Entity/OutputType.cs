namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes SensorOutput output settings
    /// </summary>
    public enum OutputType
    {
        /// <summary>
        /// SensorOutput has one output which is Analog
        /// </summary>
        Analog = 0,

        /// <summary>
        /// SensorOutput has one output which is Discrete
        /// </summary>
        Discrete = 1,

        /// <summary>
        /// SensorOutput has two outputs - both are Discrete
        /// </summary>
        DiscreteAndDiscrete = 2,

        /// <summary>
        /// SensorOutput has two outputs - 1st is Analog, 2nd is Discrete
        /// </summary>
        AnalogAndDiscrete = 3,

        /// <summary>
        /// Fake for test CAN_J1939
        /// </summary>
        CAN_J1939 = 4,
    }
}
