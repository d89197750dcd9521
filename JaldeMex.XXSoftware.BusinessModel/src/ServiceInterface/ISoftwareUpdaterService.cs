namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Describes method use to update the software.
    /// </summary>
    public interface ISoftwareUpdaterService
    {
        /// <summary>
        /// Checks for software update.
        /// </summary>
        void CheckForUpdate();
    }
}
