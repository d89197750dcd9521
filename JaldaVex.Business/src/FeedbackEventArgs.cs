using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ALVATRO.ToolPattern;

namespace JaldaVex.Business
{
    /// <summary>
    /// Event argument of the ProduceFeedback Event
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields",
                     Justification = "Not necessary as it is EventArg class")]
    public class FeedbackEventArgs : EventArgs
    {
        /// <summary>
        /// Message category
        /// </summary>
        public string Category { get; set; }
        
        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; set; }
        
        /// <summary>
        /// Context
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// Only filled by the list constructor; it stays null for single-message and command
        /// arguments.
        /// </summary>
        public IEnumerable<MessageLine> MessageList { get; set; }
        
        /// <summary>
        /// Command
        /// </summary>
        public FeedbackCommand Command { get; set; }
        
        /// <summary>
        /// Tag
        /// </summary>
        public int Token { get; set; }
        
        /// <summary>
        /// Return Error
        /// </summary>
        public ERROR Error { get; set; }

        /// <summary>
        /// Max number
        /// </summary>
        public int MaxNumber { get; set; }

        // Default Values 
        public static readonly int ClearAllToken = -1;
        /// <summary>
        /// Marks a message that carries no caller token; the single-message and list constructors
        /// default to it, while ClearAllToken marks a Clear over every token.
        /// </summary>
        public static readonly int UndefinedToken = -2;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="category">Message category</param>
        /// <param name="message">Message</param>
        public FeedbackEventArgs(string category, string message)
        {
            // Message must not be null, though Category may be; the same rule holds in the other
            // message constructors.
            Requires.NotNull(message, "message");

            Category = category;
            Message = message;
            Command = FeedbackCommand.AddMessage;
            Token = UndefinedToken;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="category">Message category</param>
        /// <param name="message">Message</param>
        /// <param name="context">Message context</param>
        public FeedbackEventArgs(string category, string message, object context)
        {
            Requires.NotNull(message, "message");

            Category = category;
            Message = message;
            Context = context;
            Command = FeedbackCommand.AddMessage;
            Token = UndefinedToken;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="category">Message category</param>
        /// <param name="message">Message</param>
        /// <param name="context">Message context</param>
        /// <param name="token">Token</param>
        public FeedbackEventArgs(string category, string message, object context, int token)
        {
            Requires.NotNull(message, "message");

            Category = category;
            Message = message;
            Context = context;
            Command = FeedbackCommand.AddMessage;
            Token = token;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="messages">List of messages</param>
        public FeedbackEventArgs(IEnumerable<MessageLine> messages)
        {
            Requires.NotNull(messages, "messages");

            // The sequence is stored as given, so later changes to it are seen by whoever reads
            // the arguments.
            MessageList = messages;
            Command = FeedbackCommand.AddMessageList;
            Token = UndefinedToken;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="command">command</param>
        /// <param name="token">token</param>
        public FeedbackEventArgs(FeedbackCommand command, int token)
        {
            // Command-only arguments such as Clear or SetMaxNumber leave Message, Context and
            // MessageList null, and MaxNumber zero.
            Category = null;
            Command = command;
            Token = token;
        }
    }
}
