/*
 * Holds a message together with the local clock time captured when the instance is constructed.
 */
using System;

namespace JaldaVex.Utils
{
    public class LogPoint
    {
        public string Message { get; set; }
        public DateTime time { get; set; }

        public LogPoint(string message)
        {
            this.Message = message;
            this.time = DateTime.Now;
        }
    }
}
