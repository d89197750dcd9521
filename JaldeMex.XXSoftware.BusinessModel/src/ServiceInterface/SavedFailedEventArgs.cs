using System;
using JaldeMex.XXSoftware.BusinessModel.Exception;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Event data wrapping the SaveFailedException that stopped a project save; the exception is
    /// set once and cannot be replaced.
    /// </summary>
    public class SavedFailedEventArgs : EventArgs
    {
        /// <summary>
        /// The Save failed exception
        /// </summary>
        public SaveFailedException exception { get; private set; }

        /// <summary>
        /// Initialize a new instance of SavedFailedEventArgs
        /// </summary>
        /// <param name="exception">Exception</param>
        public SavedFailedEventArgs(SaveFailedException exception)
        {
            this.exception = exception;
        }
    }
}
