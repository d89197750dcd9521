using System;

namespace JaldaVex.Utility.FeedbackZone
{
    /// <summary> 
    /// Event args class, for the GotoSource event posted to the application
    /// when the user has clicked on a source location text, and this source
    /// location needs to be loaded into an editor.
    /// </summary>
    public class GotoSourceEventArgs : EventArgs
    {
        /// <summary>
        /// Message text 
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Context, as recorded by the component that posted the information
        /// in the buffer.
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// Message number/token that the bufffer can use to retrieve this particular message
        /// </summary>
        public int Token { get; set; }

        /// <summary>
        /// Builds the args instance
        /// </summary>
        /// <param name="message"></param>
        /// <param name="context"></param>
        /// <param name="token"></param>
        public GotoSourceEventArgs(string message, object context, int token)
        {
            // The token is the position in the buffer for loaded lines, or the token carried by
            // the event for appended ones. Context is passed on as received and is not checked.
            Message = message;
            Context = context;
            Token = token;
        }

    }
}
