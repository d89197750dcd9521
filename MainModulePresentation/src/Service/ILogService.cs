/*
 * Logging contract with typed entries, a readable history and a new-entry event.
 */
using System;
using System.Collections.Generic;

namespace MainModulePresentation.Service
{
    public enum LogType
    {
        Normal = 0,
        Error = 1,
    }

    public interface ILogService
    {
        /// <summary>
        /// The message arrives as a delegate, so its text is built only when the implementation
        /// invokes it.
        /// </summary>
        void InsertLog(Func<string> value, LogType logType = LogType.Normal);

        IEnumerable<LogModel> Logs { get; }

        void ResetCurrent();

        event EventHandler<NewLogEventArgs> NewLogAvailable;
    }
}
