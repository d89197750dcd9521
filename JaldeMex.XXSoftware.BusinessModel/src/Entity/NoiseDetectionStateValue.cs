namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes DND SetupDND parameters
    /// </summary>
    public enum NoiseDetectionStateValue
    {
        /// <summary>
        /// Disabled option
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// Enable option
        /// </summary>
        Enabled = 2
    }
}
