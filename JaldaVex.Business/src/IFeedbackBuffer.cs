using System;
using System.Collections.Generic;

namespace JaldaVex.Business
{
    /// <summary>
    /// Named store of feedback messages; input arrives through InputEventName and output goes out
    /// through OutputEventName.
    /// </summary>
    public interface IFeedbackBuffer
    {
        /// <summary>
        /// Xml Schema that defines the allowed messages for a feedback buffer
        /// </summary>
        string XmlSchema { get; set; }

        /// <summary>
        /// Path to an Xml Schema that defines the allowed messages for a feedback buffer
        /// </summary>
        string XmlSchemaPath { get; set; }

        /// <summary>
        /// Event where the buffer must subscribe to in order to put messages
        /// </summary>
        string InputEventName { get; set; }

        /// <summary>
        /// Event where the Buffer must publish to in order to be displayed
        /// </summary>
        string OutputEventName { get; set; }

        /// <summary>
        /// Put a new message in the buffer
        /// </summary>
        /// <param name="category">Category of the message</param>
        /// <param name="message">Message</param>
        /// <returns>Message token</returns>
        int PutMessage(string category, string message);

        /// <summary>
        /// Put a new message in the buffer
        /// </summary>
        /// <param name="category">Category of the message</param>
        /// <param name="message">Message</param>
        /// <param name="context">Context the message is linked to</param>
        /// <returns>Message token</returns>
        int PutMessage(string category, string message, Object context);

        /// <summary>
        /// Put a message list in the buffer
        /// </summary>
        /// <param name="messageList">List of messages</param>
        /// <returns>The Message list token</returns>
        int PutMessageList(IEnumerable<MessageLine> messageList);

        /// <summary>
        /// Get all the messages in the buffer
        /// </summary>
        /// <returns>Messages in the buffer</returns>
        IList<MessageRecord> GetMessages();

        /// <summary>
        /// Clear the messages with a specific token
        /// </summary>
        /// <param name="token">Token of the Command</param>
        void Clear(int token);

        /// <summary>
        /// Giving the Max Number of messages in the buffer
        /// </summary>
        /// <returns>Max Number of messages in the buffer</returns>
        int GetMaxMessageNumber();

        /// <summary>
        /// Seting the Max Number of messages in the buffer
        /// </summary>
        /// <param name="max">New max size</param>
        /// <returns>Max Size</returns>
        int SetMaxMessageNumber(int max);

        /// <summary>
        /// Giving the Number of messages in the buffer
        /// </summary>
        /// <returns>Number of messages in the buffer</returns>
        int GetMessageNumber();

        /// <summary>
        /// Import the buffer
        /// </summary>
        void Import();

        /// <summary>
        /// Export the buffer
        /// </summary>
        void Export();

        /// <summary>
        /// Getting feedback buffer categories
        /// </summary>
        /// <returns>List of all buffer categories</returns>
        IList<string> GetCategories();
    }
}
