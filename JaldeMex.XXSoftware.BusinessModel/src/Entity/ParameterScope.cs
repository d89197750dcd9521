namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes visibility of parameter
    /// </summary>
    public enum ParameterScope
    {
        /// <summary>
        /// Common parameter - visible for any state
        /// </summary>
        Common = 0,

        /// <summary>
        /// O1 parameter - only available if SensorOutputType.IsOutput1Visible is true
        /// </summary>
        Output1 = 1,

        /// <summary>
        /// O2 parameter - only available if SensorOutputType.IsOutput2Visible is true
        /// </summary>
        Output2 = 2,
    }
}
