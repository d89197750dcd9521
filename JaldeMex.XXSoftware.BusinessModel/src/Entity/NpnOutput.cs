using System;

namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Type of discrete output NPN
    /// </summary>
    public class NpnOutput : DiscreteOutput
    {}
}
