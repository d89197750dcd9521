namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes ODF SetupODF output parameters
    /// </summary>
    public enum DiscreteOutputFunctionValue
    {
        /// <summary>
        /// Discrete output Normaly Open
        /// </summary>
        NO = 0,

        /// <summary>
        /// Discrete output Normaly Close
        /// </summary>
        NC = 1,
    }
}
