/*
 * Event data wrapping a System.Exception; the private setter fixes it at construction.
 */
using System;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class ExceptionEventArgs : EventArgs
    {
        public System.Exception Error { get; private set; }

        public ExceptionEventArgs(System.Exception error)
        {
            this.Error = error;
        }
    }
}
