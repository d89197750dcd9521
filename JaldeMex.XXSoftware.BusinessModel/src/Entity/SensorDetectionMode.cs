namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes MDR SensorModeDetectionRef
    /// </summary>
    public enum SensorDetectionMode
    {
        /// <summary>
        /// Window detection mode
        /// </summary>
        Window = 0,

        /// <summary>
        /// Hysteresis detection mode
        /// </summary>
        Hysteresis = 1,

        /// <summary>
        /// Reflex detection mode
        /// </summary>
        Reflex = 2,

        /// <summary>
        /// Proxy detection mode
        /// </summary>
        Proxi = 3,
    }
}
