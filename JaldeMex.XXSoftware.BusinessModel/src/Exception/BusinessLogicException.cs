namespace JaldeMex.XXSoftware.BusinessModel.Exception
{
    /// <summary>
    /// Exception thrown when a business rule refuses an operation; its message is shown to the user.
    /// </summary>
    public class BusinessLogicException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of <see cref="BusinessLogicException"/>
        /// </summary>
        /// <param name="message">Description of the refused operation</param>
        public BusinessLogicException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="BusinessLogicException"/>
        /// </summary>
        /// <param name="message">Description of the refused operation</param>
        /// <param name="innerException">The cause</param>
        public BusinessLogicException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
