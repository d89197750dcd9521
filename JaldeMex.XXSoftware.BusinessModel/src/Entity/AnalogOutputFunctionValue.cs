namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes AOF Analog Output Function values
    /// </summary>
    public enum AnalogOutputFunctionValue
    {
        /// <summary>
        /// The direct analog function
        /// </summary>
        Direct = 0,

        /// <summary>
        /// The inverse analog function
        /// </summary>
        Inverse = 1,
    }
}
