/*
 * Event data carrying the Parameter it was raised for; it is set only in the constructor.
 */
using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public class ParameterEventArgs : EventArgs
    {
        public Parameter Parameter { get; private set; }

        public ParameterEventArgs(Parameter param)
        {
            this.Parameter = param;
        }
    }
}
