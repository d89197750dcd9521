namespace JaldeMex.XXSoftware.BusinessModel.Exception
{
    /// <summary>
    /// Exception thrown when the data access layer fails
    /// </summary>
    public class DataAccessException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of <see cref="DataAccessException"/>
        /// </summary>
        /// <param name="message">Description of the failure</param>
        public DataAccessException(string message) : base(message)
        {
        }
    }
}
