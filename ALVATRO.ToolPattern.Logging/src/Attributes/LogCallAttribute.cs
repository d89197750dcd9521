using System;
using PostSharp.Extensibility;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// Defines logging of a method call.
    /// </summary>
    [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor, AllowMultiple = false)]
    public class LogCallAttribute : LogEventAttribute
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="LogCallAttribute"/> class.
        /// </summary>
        public LogCallAttribute()
        {
            // Fixed to the method-call event id. A named EventId argument in an attribute usage is
            // applied after the constructor and replaces it.
            EventId = LogEventMap.MethodCall;
        }

        /// <summary>
        /// Specifies sends logging info for internal calls or not. Method's internal call is all calls in method's body.
        /// </summary>
        public bool IncludeInternal { get; set; }

    }
}
