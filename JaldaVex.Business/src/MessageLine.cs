/*
 * Immutable feedback message line. Category, text and optional context are fixed at construction
 * and exposed only through read-only properties. FeedbackEventArgs carries a sequence of these in
 * MessageList, and IFeedbackBuffer.PutMessageList accepts one.
 */
namespace JaldaVex.Business
{
    public class MessageLine
    {
        /// <summary>
        /// Message category
        /// </summary>
        private readonly string category;

        public string Category { get { return category; } }

        /// <summary>
        /// Message text
        /// </summary>
        private readonly string message;

        public string Message { get { return message; } }

        /// <summary>
        /// Message context
        /// </summary>
        private readonly object context;

        public object Context { get { return context; } }

        /// <summary>
        /// Token
        /// </summary>
        private readonly int token;

        public object Token { get { return token; } }

        /// <summary>
        /// Convenience form for messages that have no associated context.
        /// </summary>
        public MessageLine(string category, string message)
        {
            this.category = category;
            this.message = message;
            this.context = null;
        }

        public MessageLine(string category, string message, object context)
        {
            this.category = category;
            this.message = message;
            this.context = context;
        }
    }
}
