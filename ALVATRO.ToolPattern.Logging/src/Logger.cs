namespace ALVATRO.ToolPattern.Logging
{
    using System;
    using System.Configuration;
    using ALVATRO.ToolPattern.Core.Logging;
    using log4net;
    using log4net.Config;
    using log4net.Core;
    using log4net.Repository;

    /// <summary>
    /// The framework's log: every entry goes to the log4net logger named after its category
    /// (the application's configuration file sets where log4net writes, in its "log4net" section).
    /// </summary>
    public static class Logger
    {
        private const string DefaultCategory = "ALVATRO";

        private static readonly ILoggerRepository Repository = LogManager.GetRepository(typeof(Logger).Assembly);

        static Logger()
        {
            if (!Repository.Configured && ConfigurationManager.GetSection("log4net") != null)
                XmlConfigurator.Configure(Repository);
        }

        public static void Information(string category, uint eventId, string message, string source = null)
        {
            Log(category, Level.Info, eventId, message, source, null);
        }

        public static void Information(uint eventId, string message)
        {
            Log(null, Level.Info, eventId, message, null, null);
        }

        public static void Warning(string category, uint eventId, string message, string source = null)
        {
            Log(category, Level.Warn, eventId, message, source, null);
        }

        public static void Error(string category, uint eventId, string message, string source, Exception exception = null)
        {
            Log(category, Level.Error, eventId, message, source, exception);
        }

        /// <summary>Error of an application category, without event id.</summary>
        public static void Error(string category, string message, Exception exception = null)
        {
            Log(category, Level.Error, 0, message, null, exception);
        }

        /// <summary>Error under an event code (see <see cref="LogLayer"/>), with optional data shown beside the message.</summary>
        public static void Error(uint eventId, string message, object data = null, Exception exception = null)
        {
            Log(null, Level.Error, eventId, message, data, exception);
        }

        public static void Trace(string category, uint eventId, TracingLevel level, string message, string source)
        {
            Log(category, Level.Trace, eventId, message, source, null);
        }

        private static void Log(string category, Level level, uint eventId, string message, object source, Exception exception)
        {
            ILogger logger = LogManager.GetLogger(Repository.Name, string.IsNullOrEmpty(category) ? DefaultCategory : category).Logger;
            if (!logger.IsEnabledFor(level))
                return;
            string text = source == null || string.Empty.Equals(source) ? $"[{eventId}] {message}" : $"[{eventId}] {message} ({source})";
            logger.Log(typeof(Logger), level, text, exception);
        }
    }

    /// <summary>Event codes of the application layers, as the first argument of <see cref="Logger.Error(uint, string, object, Exception)"/>.</summary>
    public static class LogLayer
    {
        /// <summary>Views and view models: the code the presentation layer logs its errors under.</summary>
        public const uint Presentation = 2;
    }
}

namespace ALVATRO.ToolPattern.Core.Logging
{
    /// <summary>Detail level of a <see cref="ALVATRO.ToolPattern.Logging.Logger.Trace"/> entry.</summary>
    public enum TracingLevel
    {
        Low
    }
}
