namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Adds nothing to BusOutput; it exists so a CAN J1939 output can be told apart by type.
    /// Only the type differs from BusOutput; the empty constructor adds no setup.
    /// </summary>
    public class CanJ1939Output : BusOutput
    {
        public CanJ1939Output()
        {
        }
    }
}
