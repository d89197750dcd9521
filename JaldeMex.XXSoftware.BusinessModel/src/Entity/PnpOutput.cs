using System;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Type of discrete output PNP
    /// </summary>
    public class PnpOutput : DiscreteOutput
    {}
}
