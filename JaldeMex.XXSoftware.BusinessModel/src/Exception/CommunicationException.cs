namespace JaldeMex.XXSoftware.BusinessModel.Exception
{
    /// <summary>
    /// Exception thrown when the communication with the XX Box or the sensor fails. <see cref="ErrorCode"/> holds
    /// the <see cref="CommunicationError"/> code, 0 when the failure has no code.
    /// </summary>
    public class CommunicationException : BusinessLogicException
    {
        /// <summary>
        /// Initializes a new instance of <see cref="CommunicationException"/>
        /// </summary>
        /// <param name="message">Description of the failure</param>
        public CommunicationException(string message) : this(message, 0, null)
        {
        }

        private CommunicationException(string message, int errorCode, System.Exception innerException) : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public int ErrorCode { get; private set; }

        /// <summary>
        /// Creates the exception for an error.
        /// </summary>
        public static CommunicationException GetException(CommunicationError error)
        {
            return GetException((int)error, null);
        }

        /// <summary>
        /// Creates the exception for an error code given by the box or the sensor.
        /// </summary>
        /// <param name="errorCode">The <see cref="CommunicationError"/> code</param>
        /// <param name="innerException">The cause, or null</param>
        public static CommunicationException GetException(int errorCode, System.Exception innerException)
        {
            return new CommunicationException(((CommunicationError)errorCode).ToString(), errorCode, innerException);
        }
    }
}
