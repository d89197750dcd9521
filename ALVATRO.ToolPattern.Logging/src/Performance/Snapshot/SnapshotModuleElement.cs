namespace ALVATRO.ToolPattern.Logging.Performance.Snapshot
{
    /// <summary>
    /// The snapshot element that represents the module.
    /// </summary>
    public sealed class SnapshotModuleElement : SnapshotElementBase
    {
        #region Public methods

        /// <summary>
        /// The one scan cursor shared by this module's type and method elements.
        /// </summary>
        internal int Position { get; set; }

        #endregion
    }
}
