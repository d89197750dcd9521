/*
 * Event data carrying the CommunicationAction that terminated; the private setter fixes it at
 * construction.
 */
using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class ActionTerminatedEventArgs : EventArgs
    {
        public CommunicationAction Action { get; private set; }

        public ActionTerminatedEventArgs(CommunicationAction action)
        {
            this.Action = action;
        }
    }
}
