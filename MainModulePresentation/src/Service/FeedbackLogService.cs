using ALVATRO.ToolPattern.Events;
using MainModulePresentation.Helper;
using JaldaVex.Business;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MainModulePresentation.Service
{
    /// <summary>
    /// Implements the <see cref="ILogService"/> object interface.
    /// </summary>
    /// <seealso cref="MainModulePresentation.Service.ILogService" />
    [CLSCompliant(false)]
    public class FeedbackLogService : ILogService
    {
        /// <summary>
        /// Logs model.
        /// </summary>
        public IEnumerable<LogModel> Logs
        {
            get
            {
                return internalLogs.AsEnumerable();
            }
        }

        /// <summary>
        /// List of logs.
        /// </summary>
        readonly List<LogModel> internalLogs = new List<LogModel>();

        /// <summary>
        /// New log available event.
        /// </summary>
        public event EventHandler<NewLogEventArgs> NewLogAvailable;

        /// <summary>
        /// Inserts new log and forwards it to the feedback channel.
        /// </summary>
        /// <param name="valueFunc">Value function to insert.</param>
        /// <param name="logType">Log type to insert.</param>
        public void InsertLog(Func<string> valueFunc, LogType logType = LogType.Normal)
        {
            // A null factory or an empty result adds nothing, raises no event and sends no
            // feedback.
            if (valueFunc != null)
            {
                var value = string.Empty;

                // The text is built on the UI thread, so the factory may read UI-bound state.
                UIDispatcherHelper.Invoke(() => value = valueFunc());

                if (!string.IsNullOrEmpty(value))
                {
                    var log = new LogModel()
                    {
                        Time = DateTime.Now,
                        Entry = value,
                        Type = logType
                    };

                    // The list is not locked; adding relies on callers running on a single thread.
                    this.internalLogs.Add(log);
                    NewLogAvailable?.Invoke(this, new NewLogEventArgs(log));

                    string built = FeedbackHelper.BuildTrace("FeedbackLogService", log.ToString(), null, null);

                    string category = string.Empty;
                    // Any log type other than Error is reported in the Information category.
                    switch (logType)
                    {
                        case LogType.Normal:
                            category = FeedbackCategory.Information;
                            break;
                        case LogType.Error:
                            category = FeedbackCategory.Error;
                            break;
                        default:
                            category = FeedbackCategory.Information;
                            break;
                    }

                    FeedbackEventArgs args = new FeedbackEventArgs(category, built, this);

                    SendToFeedBack?.Invoke(this, args);
                }
            }
        }

        /// <summary>
        /// Resets current logs.
        /// </summary>
        public void ResetCurrent()
        {
        }

        /// <summary>
        /// Manages the <see cref="FeedbackLogService"/> class.
        /// </summary>
        /// <param name="eventBroker">The event broker.</param>
        public FeedbackLogService(IEventBroker eventBroker)
        {
            // Links the SendToFeedBack event of this instance to the broker's "SendToError" topic,
            // so feedback reaches subscribers of that topic.
            eventBroker.RegisterPublisher("SendToError", this, "SendToFeedBack");
        }

        /// <summary>
        /// Occurs when [send to. Feed back].
        /// </summary>
        public event EventHandler<JaldaVex.Business.FeedbackEventArgs> SendToFeedBack;
    }
}
