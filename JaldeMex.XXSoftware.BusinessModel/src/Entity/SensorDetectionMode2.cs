namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Detection modes limited to Window, Hysteresis, Proxi and Complementary
    /// </summary>
    public enum SensorDetectionMode2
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
        /// Proxy detection mode
        /// </summary>
        Proxi = 3,

        /// <summary>
        /// Complementary detection mode
        /// </summary>
        Complementary= 4,
    }
}
