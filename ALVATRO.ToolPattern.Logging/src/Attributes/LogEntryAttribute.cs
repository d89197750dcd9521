using System;
using PostSharp.Extensibility;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// Defines logging of a method entry.
    /// </summary>
    [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor, AllowMultiple = false)]
    public class LogEntryAttribute : LogEventAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogEntryAttribute"/> class.
        /// </summary>
        public LogEntryAttribute()
        {
            // Fixed to the method-entry event id. A named EventId argument is applied after the
            // constructor and replaces it.
            EventId = LogEventMap.MethodEnter;
        }

        /// <summary>
        /// Specifies whether the method's parameters will be passed with logging info.
        /// </summary>
        public bool IncludeParameters { get; set; }
    }
}
