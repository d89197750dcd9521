namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Only the type differs from BusOutput; the empty constructor adds no setup.
    /// </summary>
    public class CanJ1939Output : BusOutput
    {
        public CanJ1939Output()
        {
        }
    }
}
