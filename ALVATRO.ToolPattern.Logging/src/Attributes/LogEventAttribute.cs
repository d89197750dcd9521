using PostSharp.Extensibility;
using System;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// Defines logging behaviour in a class or a method for some event.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor | MulticastTargets.Property | MulticastTargets.Event, AllowMultiple = false)]
    public abstract class LogEventAttribute : LoggingBaseAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogEventAttribute"/> class.
        /// </summary>
        protected LogEventAttribute()
        {
            // Every event attribute traces by default unless ShouldTrace is set to false.
            this.ShouldTrace = true;
        }

        /// <summary>
        /// Specifies whether this exception should be logged.
        /// This value is used when rethrow behaviour needs to be explicitly specified.
        /// </summary>
        public bool ShouldTrace { get; set; }
    }
}
