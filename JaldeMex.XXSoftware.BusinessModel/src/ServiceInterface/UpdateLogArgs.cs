/*
 * Event data carrying a log text string; it is set only in the constructor.
 */
using System;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class UpdateLogArgs : EventArgs
    {
        public string Value { get; private set; }

        public UpdateLogArgs(string value)
        {
            this.Value = value;
        }
    }
}
