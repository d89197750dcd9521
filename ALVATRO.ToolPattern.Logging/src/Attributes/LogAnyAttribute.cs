/*
 * Attribute that marks assemblies, types or members for PostSharp multicast logging, adding a log
 * level and category to the inherited source, event and message settings.
 */
using System;
using PostSharp.Extensibility;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// The log any attribute, logs all errors generated during an aspect usage.
    /// </summary>    
    [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor | MulticastTargets.Property | MulticastTargets.Event, AllowMultiple = false)]
    public class LogAnyAttribute : LoggingBaseAttribute
    {
        public LogAnyAttribute()
        {
            // By default only public members receive the attribute; a named
            // AttributeTargetMemberAttributes value on the usage is applied after this and
            // replaces it.
            this.AttributeTargetMemberAttributes = MulticastAttributes.Public;
        }

        public LogLevel Level { get; set; }        
        public string Category { get; set; }
    }
}
