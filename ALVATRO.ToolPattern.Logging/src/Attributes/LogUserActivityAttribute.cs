using PostSharp.Aspects;
using PostSharp.Extensibility;
using System;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// Defines logging of user activity
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Assembly | AttributeTargets.Struct)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor, TargetTypeAttributes = MulticastAttributes.UserGenerated, TargetMemberAttributes = MulticastAttributes.AnyVisibility | MulticastAttributes.AnyScope | MulticastAttributes.NonAbstract | MulticastAttributes.Managed, AllowMultiple = false)]
    public class LogUserActivityAttribute : OnMethodBoundaryAspect
    {
        /// <summary>
        /// Specifies whether the method's parameters will be passed with logging info.
        /// </summary>
        public bool IncludeParameters { get; set; }

        /// <summary>
        /// Indicate message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LogUserActivityAttribute" /> class
        /// </summary>
        public LogUserActivityAttribute() { }

        /// <summary>
        /// Write the string to user activity log
        /// </summary>
        /// <param name="eventArgs">Method execution argument</param>
        public override void OnEntry(MethodExecutionArgs eventArgs)
        {
            // Runs on method entry only. With IncludeParameters the call's arguments are passed;
            // otherwise the only argument is the method name. The declaring type's short name is
            // passed as well.
            Logger.Write(ALVATRO.ToolPattern.LogConstants.LogSource, Logging.LogLevel.User, 0, LogEventMap.CustomActivity, Message, eventArgs.Method.DeclaringType.Name, null, IncludeParameters ? eventArgs.Arguments.ToArray() : new[] { eventArgs.Method.Name as object });
        }
    }
}
