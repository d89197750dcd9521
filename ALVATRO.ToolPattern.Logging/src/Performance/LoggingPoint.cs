namespace ALVATRO.ToolPattern.Logging.Performance
{
    /// <summary>
    /// Types of logging points.
    /// </summary>
    public enum LoggingPoint
    {
        /// <summary>
        /// Logging point in the method beginning.
        /// </summary>
        Enter = 0,

        /// <summary>
        /// Logging point before method calls inside.
        /// </summary>
        BeforeCall = 1,

        /// <summary>
        /// Logging point after method calls inside.
        /// </summary>
        AfterCall = 2,

        /// <summary>
        /// Logging point before creating the new object.
        /// </summary>
        BeforeNew = 3,

        /// <summary>
        /// Logging point after creating the new object.
        /// </summary>
        AfterNew = 4,

        /// <summary>
        /// Logging point in the end of the method.
        /// </summary>
        Exit = 5
    }
}
