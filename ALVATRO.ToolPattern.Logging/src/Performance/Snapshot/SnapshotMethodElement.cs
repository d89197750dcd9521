namespace ALVATRO.ToolPattern.Logging.Performance.Snapshot
{
    /// <summary>
    /// The snapshot element that represents the method.
    /// </summary>
    public sealed class SnapshotMethodElement : SnapshotElementBase
    {
        #region Public properties

        /// <summary>
        /// Gets <see cref="SnapshotTypeElement"/> instance with declaring type of this method.
        /// </summary>
        public SnapshotTypeElement DeclaringType { get; internal set; }

        /// <summary>
        /// Has no storage of its own: it reads and writes the module's Position through the type.
        /// Module, type and method elements of one module therefore move a single cursor.
        /// </summary>
        internal int Position
        {
            get
            {
                return DeclaringType.Position;
            }
            set
            {
                DeclaringType.Position = value;
            }
        }

        #endregion
    }
}
