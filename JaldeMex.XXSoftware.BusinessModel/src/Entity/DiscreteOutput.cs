using System;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Type of output Discrete
    /// </summary>
    public abstract class DiscreteOutput : OutputSignalType
    {}
}
