using PostSharp.Extensibility;
using System;

namespace ALVATRO.ToolPattern.Logging.Attributes
{
    /// <summary>
    /// The <see cref="LoggingBaseAttribute" /> is the base abstract class for
    /// all logging attributes that perorm automatic logging (e.g. <see cref="LogErrorAttribute"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Event | AttributeTargets.Interface, AllowMultiple = true)]
    [MulticastAttributeUsage(MulticastTargets.Method | MulticastTargets.InstanceConstructor | MulticastTargets.Property | MulticastTargets.Event, AllowMultiple = true)]
    public abstract class LoggingBaseAttribute : MulticastAttribute
    {
        #region Fields
        /// <summary>
        /// Used as the log source when LogSourceName is not set.
        /// </summary>
        private string logSourceName= "Default";
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LoggingBaseAttribute"/> class.
        /// </summary>
        protected LoggingBaseAttribute()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the name of the target log source for the log entry.
        /// If no log source specified, default log source will be used.
        /// </summary>
        public string LogSourceName        
        {
            get
            {
                return logSourceName;
            }

            set
            {
                logSourceName = value;
            }
        }
 
        /// <summary>
        /// Stays zero when no category id is given.
        /// </summary>
        private uint categoryId;

        /// <summary>
        /// Gets and sets the event category id.
        /// </summary>
        public uint CategoryId 
        { 
            get
            {
                return categoryId;
            }
            set
            {
                categoryId = value;
            }
        }

        /// <summary>
        /// Gets and sets the event id.
        /// </summary>
        public int EventId { get; set; }
               
        /// <summary>
        /// Gets and sets the event message or contents.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets and sets the event message or contents id.
        /// </summary>
        public string MessageId { get; set; }
        #endregion
    }
}
