using MainModulePresentation.Helper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MainModulePresentation.Service
{
    /// <summary>
    /// Implements the <see cref="ILogService"/> object interface.
    /// </summary>
    /// <seealso cref="MainModulePresentation.Service.ILogService" />
    public class LogService : ILogService
    {
        /// <summary>
        /// Inserts new log.
        /// </summary>
        /// <param name="valueFunc">Value function to insert.</param>
        /// <param name="logType">Log type to insert.</param>
        public void InsertLog(Func<string> valueFunc, LogType logType)
        {
            if (valueFunc != null)
            {
                var value = string.Empty;

                // The factory runs on the UI thread; null or empty text is dropped and no entry is
                // added.
                UIDispatcherHelper.Invoke(() => value = valueFunc());

                if (!string.IsNullOrEmpty(value))
                {
                    var log = new LogModel()
                    {
                        Time = DateTime.Now,
                        Entry = value,
                        Type = logType
                    };

                    UIDispatcherHelper.Invoke(() => this.InternalLogs.Add(log));
                    NewLogAvailable?.Invoke(this, new NewLogEventArgs(log));
                }
            }
        }

        /// <summary>
        /// New log available event.
        /// </summary>
        public event EventHandler<NewLogEventArgs> NewLogAvailable;

        /// <summary>
        /// Logs model.
        /// </summary>
        public IEnumerable<LogModel> Logs
        {
            get
            {
                // A read-only wrapper prevents callers from casting back to List and changing it,
                // but it still shows later additions.
                return InternalLogs.AsReadOnly().AsEnumerable();
            }
        }

        /// <summary>
        /// Resets current logs.
        /// </summary>
        public void ResetCurrent()
        {
            // A null NewLog is the reset signal; handlers must check for null. The stored list is
            // not cleared.
            NewLogAvailable?.Invoke(this, new NewLogEventArgs(null));
        }

        /// <summary>
        /// List of logs.
        /// </summary>
        List<LogModel> InternalLogs = new List<LogModel>();
    }


    /// <summary>
    /// New log event availaible.
    /// </summary>
    public class NewLogEventArgs : EventArgs
    {
        /// <summary>
        /// New log content.
        /// </summary>
        /// <value>
        /// The new log.
        /// </value>
        public LogModel NewLog
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NewLogEventArgs"/> class.
        /// </summary>
        /// <param name="newLog">The new log.</param>
        public NewLogEventArgs(LogModel newLog)
        {
            NewLog = newLog;
        }
    }
}
