/*
 * Event data carrying a CommunicationState value; the private setter fixes it at construction, so
 * handlers only read it.
 */
using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class CommunicationStateArgs : EventArgs
    {
        public CommunicationState Value { get; private set; }

        public CommunicationStateArgs(CommunicationState value)
        {
            this.Value = value;
        }
    }
}
