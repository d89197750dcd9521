namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes AON SetupAON output parameters (1, 2 or both combinations)
    /// </summary>
    public enum AnalogEcholossState
    {
        /// <summary>
        /// The sensing distance will be set to the maximum sensing distance.
        /// </summary>
        Farthest = 0,

        /// <summary>
        /// The sensing distance will be set to the minimum sensing distance.
        /// </summary>
        Nearest = 1,

        /// <summary>
        /// The sensor holds the last value.
        /// </summary>
        Hold = 2
    }
}
