using System;
using JaldeMex.XXSoftware.BusinessModel.Exception;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Event data wrapping the LimitReachException raised when a sensor parameter limit is
    /// violated; set once.
    /// </summary>
    public class LimitReachEventArgs : EventArgs
    {
        /// <summary>
        /// Exception
        /// </summary>
        public LimitReachException exception { get; private set; }

        /// <summary>
        /// Initialize a new instance of <see cref="LimitReachEventArgs"/>
        /// </summary>
        /// <param name="exception">Exception</param>
        public LimitReachEventArgs(LimitReachException exception)
        {
            this.exception = exception;
        }
    }
}
