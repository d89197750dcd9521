/*
 * Event data carrying a boolean graph-help flag; it is set only in the constructor.
 */
using System;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class UserGraphHelpArgs : EventArgs
    {
        public bool Value { get; private set; }

        public UserGraphHelpArgs(bool value)
        {
            this.Value = value;
        }
    }
}
