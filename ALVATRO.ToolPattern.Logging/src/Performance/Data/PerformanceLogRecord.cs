using System;

namespace ALVATRO.ToolPattern.Logging.Performance.Data
{
    /// <summary>
    /// The log record.
    /// </summary>
    public class PerformanceLogRecord : IComparable<PerformanceLogRecord>
    {
        /// <summary>
        /// Gets name of the module containing the method.
        /// </summary>
        public string ModuleName { get; private set; }

        /// <summary>
        /// Gets type of the method's declaring type.
        /// </summary>
        public string TypeName { get; private set; }

        /// <summary>
        /// Gets method name.
        /// </summary>
        public string MethodName { get; private set; }

        /// <summary>
        /// Gets type of method's target.
        /// </summary>
        public string TargetName { get; set; }

        /// <summary>
        /// Gets point of the log.
        /// </summary>
        public LoggingPoint LoggingPoint { get; private set; }

        /// <summary>
        /// Gets total count of call to method.
        /// </summary>
        public long CallCount { get; internal set; }

        /// <summary>
        /// Gets average time of the call to method.
        /// </summary>
        public double TimeAverage { get; internal set; }

        /// <summary>
        /// Gets maximal time of call to the method.
        /// </summary>
        public double TimeMax { get; internal set; }

        /// <summary>
        /// Gets average memory allocation of the method invocation.
        /// </summary>
        public long MemoryAverage { get; internal set; }

        /// <summary>
        /// Gets maximal memory allocation in the method.
        /// </summary>
        public long MemoryMax { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PerformanceLogRecord"/> class.
        /// </summary>
        private PerformanceLogRecord() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PerformanceLogRecord"/> class
        /// with the provided sample.
        /// </summary>
        internal PerformanceLogRecord(PerformanceSample sample)
        {
            // Nulls become empty strings so that CompareTo can compare every name without null
            // checks.
            this.ModuleName = sample.ModuleName ?? string.Empty;
            this.TypeName = sample.TypeName ?? string.Empty;
            this.MethodName = sample.MethodName ?? string.Empty;
            this.TargetName = sample.TargetName ?? string.Empty;
            this.LoggingPoint = sample.LoggingPoint;
        }

        /// <summary>
        /// Clones the record.
        /// </summary>
        internal PerformanceLogRecord Clone()
        {
            // Copies the counters as they are at this moment; snapshots hold these copies.
            return new PerformanceLogRecord
            {
                ModuleName = this.ModuleName,
                TypeName = this.TypeName,
                MethodName = this.MethodName,
                TargetName = this.TargetName,
                LoggingPoint = this.LoggingPoint,
                CallCount = this.CallCount,
                TimeAverage = this.TimeAverage,
                TimeMax = this.TimeMax,
                MemoryAverage = this.MemoryAverage,
                MemoryMax = this.MemoryMax
            };
        }

        /// <summary>
        /// Performs comparison between this object and the provided record.
        /// </summary>
        public int CompareTo(PerformanceLogRecord other)
        {
            // string.CompareTo is culture-sensitive, so the order of names follows the current
            // culture.
            var result = this.ModuleName.CompareTo(other.ModuleName);
            if (result == 0)
            {
                result = this.TypeName.CompareTo(other.TypeName);
                if (result == 0)
                {
                    result = this.MethodName.CompareTo(other.MethodName);
                    if (result == 0)
                    {
                        result = this.TargetName.CompareTo(other.TargetName);
                        if (result == 0)
                        {
                            // Ties on all names are ordered by logging point value, with Enter
                            // first and Exit last.
                            result = (int)this.LoggingPoint - (int)other.LoggingPoint;
                        }
                    }
                }
            }

            return result;
        }
    }
}
