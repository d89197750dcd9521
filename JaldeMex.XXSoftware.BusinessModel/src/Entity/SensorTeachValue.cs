namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes TEA SetupTEA teach set parameters
    /// </summary>
    public enum SensorTeachValue
    {
        /// <summary>
        /// Option Disabled with value 1
        /// </summary>
        Disabled = 1,

        /// <summary>
        /// Option Enabled with value 0
        /// </summary>
        Enabled = 0
    }
}
