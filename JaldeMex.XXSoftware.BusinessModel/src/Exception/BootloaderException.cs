namespace JaldeMex.XXSoftware.BusinessModel.Exception
{
    /// <summary>
    /// Exception thrown when the XX Box bootloader refuses a firmware file or an update step. A communication
    /// error, so the bootloader service lets it through unchanged.
    /// </summary>
    public class BootloaderException : CommunicationException
    {
        /// <summary>
        /// Initializes a new instance of <see cref="BootloaderException"/>
        /// </summary>
        /// <param name="message">Description of the bootloader error</param>
        public BootloaderException(string message) : base(message)
        {
        }
    }
}
