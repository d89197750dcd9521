using PostSharp.Extensibility;
using System;


namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// The log trace attribute.
    /// </summary>    
    [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor | MulticastTargets.Property | MulticastTargets.Event, AllowMultiple = false)]
    public class LogTraceAttribute : LoggingBaseAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogTraceAttribute"/> class.
        /// </summary>
        public LogTraceAttribute()
        {
            // Targets public, internal and protected members by default; private members are left
            // out.
            this.AttributeTargetMemberAttributes = MulticastAttributes.Public | MulticastAttributes.Internal | MulticastAttributes.Protected;
        }

        /// <summary>
        /// As <c>True</c> indicates that message should be write only for debug.
        /// </summary>
        public bool IsDebugOnly { get; set; }

       
    }
}
