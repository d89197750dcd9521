using System;
using ALVATRO.ToolPattern.Logging.Performance.Data;

namespace ALVATRO.ToolPattern.Logging.Performance.Snapshot
{
    /// <summary>
    /// Represents performance snapshot.
    /// </summary>
    public class PerformanceSnapshot
    {
        #region Private fields

        /// <summary>
        /// The underlying array with log records.
        /// </summary>
        private PerformanceLogRecord[] records;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets name of the log.
        /// </summary>
        public string Name { get; internal set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PerformanceSnapshot"/> class.
        /// </summary>
        internal PerformanceSnapshot()
        {
        }

        /// <summary>
        /// Sets the provided records.
        /// </summary>
        internal void SetRecords(PerformanceLogRecord[] records)
        {
            // The array is sorted in place by module, type, method, target and logging point. This
            // keeps equal names contiguous, which the iterator's range scans rely on.
            Array.Sort(records);
            this.records = records;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets iterator, oved snapshot content
        /// </summary>
        public SnapshotIterator GetIterator()
        {
            // Every iterator shares this array; no copy is made.
            return new SnapshotIterator(records);
        }

        #endregion
    }
}
