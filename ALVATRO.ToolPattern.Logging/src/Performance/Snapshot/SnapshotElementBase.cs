namespace ALVATRO.ToolPattern.Logging.Performance.Snapshot
{
    /// <summary>
    /// The base snapshot element class with name
    /// </summary>
    public abstract class SnapshotElementBase
    {
        /// <summary>
        /// Gets snapshot element name
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        /// Index in the sorted record array where this element's contiguous run of records starts.
        /// </summary>
        internal int RangeBegin { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SnapshotElementBase"/> class.
        /// </summary>
        protected SnapshotElementBase()
        {
        }
    }
}
