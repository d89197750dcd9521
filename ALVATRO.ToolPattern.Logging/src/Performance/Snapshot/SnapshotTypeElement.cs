namespace ALVATRO.ToolPattern.Logging.Performance.Snapshot
{
    /// <summary>
    /// The snapshot element that represents the type.
    /// </summary>
    public sealed class SnapshotTypeElement : SnapshotElementBase
    {
        #region Public properties
        /// <summary>
        /// Gets the module element with the declaring module.
        /// </summary>
        public SnapshotModuleElement Module { get; internal set; }

        /// <summary>
        /// Forwards to the module's Position, so advancing a type also advances the module cursor.
        /// </summary>
        internal int Position
        {
            get
            {
                return Module.Position;
            }
            set
            {
                Module.Position = value;
            }
        }

        #endregion
    }
}
