using System;
using PostSharp.Extensibility;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// Defines logging of creation of a new entity.
    /// </summary>
    [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor, AllowMultiple = false)]
    public class LogNewAttribute : LogEventAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogNewAttribute"/> class.
        /// </summary>
        public LogNewAttribute()
        {
            // Fixed to the new-object event id. A named EventId argument is applied after the
            // constructor and replaces it.
            EventId = LogEventMap.NewObject;
        }
    }
}
