namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes state of communication action
    /// </summary>
    public enum CommunicationAction
    {
        /// <summary>
        /// Represent an Upload action
        /// </summary>
        Upload = 0,

        /// <summary>
        /// Represent a Download action
        /// </summary>
        Download = 1,

        /// <summary>
        /// Represent a Measure action
        /// </summary>
        Measure = 2,

        /// <summary>
        /// Represent a firmware update of the box
        /// </summary>
        Firmware = 3,
    }
}
