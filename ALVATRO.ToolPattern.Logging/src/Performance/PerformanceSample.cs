namespace ALVATRO.ToolPattern.Logging.Performance
{
    /// <summary>
    /// The performance sample.
    /// </summary>
    public class PerformanceSample
    {
        /// <summary>
        /// Gets or sets name of the module containing the method.
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// Gets or sets type of the method's declaring type.
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// Gets or sets method name.
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// Gets or sets type of method's target.
        /// </summary>
        public string TargetName { get; set; }

        /// <summary>
        /// Gets or sets point of the log.
        /// </summary>
        public LoggingPoint LoggingPoint { get; set; }

        /// <summary>
        /// Gets or sets the thread id.
        /// </summary>
        public int ThreadId { get; set; }
  
        /// <summary>
        /// Gets or sets timestamp.
        /// </summary>
        public long Timestamp { get; set; }

        /// <summary>
        /// Gets all memory for process.
        /// </summary>
        public long Memory { get; set; }
    }
}
