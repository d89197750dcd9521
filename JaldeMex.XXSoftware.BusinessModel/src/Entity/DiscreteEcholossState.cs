namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes ODN SetupON output parameters (1, 2 or both combinations)
    /// </summary>
    public enum DiscreteEcholossState
    {
        /// <summary>
        /// The detection will be set to 0.
        /// </summary>
        NoDetection = 0,

        /// <summary>
        /// The detection will be set to 1.
        /// </summary>
        Detection = 1,

        /// <summary>
        /// The sensor holds the last value.
        /// </summary>
        Hold = 2
    }
}
