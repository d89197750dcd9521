namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Represent output signal of type Bus
    /// </summary>
    public abstract class BusOutput : OutputSignalType { }
}
