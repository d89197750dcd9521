using System;
using PostSharp.Extensibility;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// Defines logging of an activity.
    /// All events to log from the methods the attribute applied 
    /// to will be related to the specified activity.
    /// </summary>
    [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor | MulticastTargets.Property, AllowMultiple = false)]
    public class LogActivityAttribute : MulticastAttribute
    {
        
        /// <summary>
        /// The activity Id.
        /// </summary>
        public string ActivityId { get; set; }
    }
}
