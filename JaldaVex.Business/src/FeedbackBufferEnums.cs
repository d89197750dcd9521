using System;
using System.Diagnostics.CodeAnalysis;

namespace JaldaVex.Business
{
    /// <summary>
    /// Error codes for Feedback class
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Error",
                     Justification = "Renamming Error is a Breaking Change ")]
    public enum ERROR { KO = -1, OK = 0, FEEDBACKBUFFER_NEAR_OVERFLOW, FEEDBACKBUFFER_OVERFLOW, FEEDBACKBUFFER_MAXMSGINFCOUNT };

    /// <summary>
    /// Command the FeedbackBuffer are able to process
    /// </summary>
    public enum FeedbackCommand
    {
        /// <summary>
        /// The FeedbackBuffer must add a new message
        /// </summary>
        AddMessage,

        /// <summary>
        /// The FeedbackBuffer must delete messages with the specified token
        /// </summary>
        Clear,

        /// <summary>
        /// The Feedback Buffer must change its size
        /// </summary>
        SetMaxNumber,

        /// <summary>
        /// The Feedback Buffer must add a new list of messages
        /// </summary>
        AddMessageList
    }
}
