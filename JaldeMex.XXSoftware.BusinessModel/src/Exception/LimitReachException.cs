using System;

namespace JaldeMex.XXSoftware.BusinessModel.Exception
{
    /// <summary>
    /// Exception thrown when Sensor's parameter limit constraint is violated
    /// </summary>
    public class LimitReachException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of <see cref="LimitReachException"/>
        /// </summary>
        /// <param name="message">Description of the constraint violation</param>
        public LimitReachException(string message): base(message)
        {
        }
    }
}
