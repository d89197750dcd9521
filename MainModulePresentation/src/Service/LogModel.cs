using System;

namespace MainModulePresentation.Service
{
    /// <summary>
    /// Represents a log model with a time and a value.
    /// </summary>
    public class LogModel
    {
        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        public DateTime Time
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Entry
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public LogType Type
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // A null Entry is shown as an empty string, so ToString never returns null.
            return Entry ?? "";
        }
    }
}
