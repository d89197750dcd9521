using System;
using PostSharp.Extensibility;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// Defines whether or not to trace the property or indexer getter and/or setter.
    /// The <see cref="TraceGetter"/>, <see cref="TraceSetter"/> properties only applies to
    /// read-write or write-only properties or indexers.
    /// </summary>
    [RequirePostSharp("ALVATRO.Framework.Logging.Aspects", "ALVATRO.Framework.Logging.Aspects.TraceTask")]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Property, AllowMultiple = false)]
    public class LogPropertyAttribute  : LogEventAttribute
    {
        /// <summary>
        /// Both accessors are traced by default. Each can be switched off separately through a
        /// named argument.
        /// </summary>
        public LogPropertyAttribute()
        {
            this.TraceGetter = true;
            this.TraceSetter = true;
        }

        /// <summary>
        /// Gets or sets whether to trace the getter. The default is <see langword="true" />.
        /// This property only applies to read-write or read-only properties or indexers.
        /// </summary>
        /// <remarks>
        /// This property has no effect on the write-only indexers and properties.
        /// </remarks>
        public bool TraceGetter { get; set; }

        /// <summary>
        /// Gets or sets whether to trace the setter. The default is <see langword="true" />.
        /// This property only applies to read-write or read-only properties or indexers.
        /// </summary>
        /// <remarks>
        /// This property has no effect on the read-only indexers and properties.
        /// </remarks>
        public bool TraceSetter { get; set; }

        /// <summary>
        /// Indicates whether the entry and exit events shoould include property value.
        /// </summary>
        public bool IncludeValue { get; set; }
    }
}
