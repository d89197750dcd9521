using System;
using PostSharp.Extensibility;

namespace ALVATRO.ToolPattern.Logging.Attributes
{    
    /// <summary>
    /// Defines error logging behaviour in a class or a method.
    /// </summary>
    [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor | MulticastTargets.Property, AllowMultiple = true)]
    public class LogErrorAttribute : LoggingBaseAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogErrorAttribute"/> class.
        /// </summary>
        public LogErrorAttribute()
        {
            // Targets public, internal and protected members by default; private members are left
            // out unless the target attributes are set otherwise.
            this.AttributeTargetMemberAttributes = MulticastAttributes.Public | MulticastAttributes.Internal | MulticastAttributes.Protected;
        }

        /// <summary>
        /// Specifies the category of the error.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Specifies the type of exceptions to log. This value is also passed as the event id.
        /// </summary>
        public Type ErrorType { get; set; }

        /// <summary>
        /// Specifies whether this exception should be re-thrown following the logging. This value is used when rethrow behaviour 
        /// needs to be explicitly specified.
        /// </summary>
        public bool ShouldTrace { get; set; }
    }
}
