/*
 * Event data carrying the UserDistanceUnit it reports; it is set only in the constructor.
 */
using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class UserDistanceUnitArgs : EventArgs
    {
        public UserDistanceUnit Value { get; private set; }

        public UserDistanceUnitArgs(UserDistanceUnit value)
        {
            this.Value = value;
        }
    }
}
