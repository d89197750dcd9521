/*
 * Records timestamped messages in process-wide static state and reports each one relative to an
 * origin taken from the process start time. AddMeasure appends a point to an ordered list and,
 * when given an Id, also indexes it by that Id for ElapsedTime. Dump writes a header and then
 * every point in the order it was added. Clear empties both collections but keeps the origin and
 * the SetOrigin flag.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace JaldaVex.Utils
{
    public class TimeLogger
    {
        static Dictionary<string, LogPoint> LogPoints = new Dictionary<string, LogPoint>();
        static List<LogPoint> _logPoints = new List<LogPoint>();
        private static DateTime _origin;
        private static bool _initialized;
        private static string _initialMessage;

        public static int ElapsedTime(string Id)
        {
            // Truncates to whole seconds, so a point 2.7 s after the origin gives 2; an unknown Id
            // throws KeyNotFoundException.
            return (int)LogPoints[Id].time.Subtract(_origin).TotalSeconds;
        }

        /// <summary>
        /// Sets the default origin; the program may still call SetOrigin once.
        /// </summary>
        static TimeLogger()
        {
            _origin = Process.GetCurrentProcess().StartTime;
            _initialMessage = "TimeLogger static initializer";
        }

        public static void SetOrigin(string message)
        {
            if (_initialized)
                throw new Exception("Cannot call SetOrigin again");
            // The origin stays the process start time; only the flag and the header message change
            // here.
            _origin = Process.GetCurrentProcess().StartTime;
            _initialized = true;
            _initialMessage = message;
        }

        public static void AddMeasure(string message, string Id = null)
        {
            var l = new LogPoint(message);
            _logPoints.Add(l);
            // A null or empty Id only lists the point; a repeated Id makes Add throw after the
            // point is already in the list.
            if (!string.IsNullOrEmpty(Id))
                LogPoints.Add(Id, l);
        }

        public static void Dump(StringBuilder sb)
        {
            sb.Append("\nStarted measurements at ");
            sb.Append(_origin.ToString("yyyy-MM-dd HH:mm:ss.ff"));
            sb.Append(" : ");
            sb.Append(_initialMessage);
            sb.Append("\n");
            foreach (var point in _logPoints)
            {
                sb.Append("After: ");
                var dt = point.time.Subtract(_origin);    // Determine elapsed time since process was launched
                // Uses TimeSpan's default format, for example 00:00:02.7000000.
                sb.Append(dt.ToString());
                sb.Append(": ");
                sb.Append(point.Message);
                sb.Append("\n");
            }
        }

        /// <summary>
        /// Empties the report list and the Ids, which may then be used again.
        /// </summary>
        public static void Clear()
        {
            _logPoints = new List<LogPoint>();
            LogPoints.Clear();
        }
    }
}
