/*
 * Event data carrying a boolean view-help flag; it is set only in the constructor.
 */
using System;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class UserViewHelpArgs : EventArgs
    {
        public bool Value { get; private set; }

        public UserViewHelpArgs(bool value)
        {
            this.Value = value;
        }
    }
}
