namespace JaldeMex.XXSoftware.BusinessModel.Entity
{
    /// <summary>
    /// Describes user distance unit
    /// </summary>
    public enum UserDistanceUnit
    {
        /// <summary>
        /// Gets the millimeter.
        /// </summary>
        Millimeter = 0, // Could be Meter, Centimeter, Millimeter Inch, Feet...

        /// <summary>
        /// Gets the inch.
        /// </summary>
        Inch = 1
    }
}
