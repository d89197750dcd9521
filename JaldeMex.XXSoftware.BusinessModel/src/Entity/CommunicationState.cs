namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes state of Communication action executed with connected device, action are setter triggered.
    /// </summary>
    public enum CommunicationState
    {
        /// <summary>
        /// No action executed (default).
        /// </summary>
        None = 0,

        /// <summary>
        /// Play a communication action (Upload, Download or Measure).
        /// </summary>
        InCommunication = 1,

        /// <summary>
        /// Play a configuration action (Setter to modify parameters).
        /// </summary>
        InConfiguration = 2,
    }
}
