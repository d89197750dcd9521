using System;

namespace JaldeMex.XXSoftware.BusinessModel.Exception
{
    /// <summary>
    /// Occures when a constraint violation on project prevents it from beeing saved to database
    /// </summary>
    public class SaveFailedException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of <see cref="SaveFailedException"/>
        /// </summary>
        /// <param name="message">Description of the constraint violation</param>
        public SaveFailedException(string message) : base(message)
        {
        }
    }
}
