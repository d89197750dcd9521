using System;
using ALVATRO.ToolPattern;

namespace JaldaVex.Business
{
    /// <summary>
    /// Event object used to notify any UndoOrRedoException that occured asynchronously
    /// </summary>
    public class UndoRedoExceptionEventArgs : EventArgs
    {
        /// <summary>
        /// Always non-null when built through the constructor, because it rejects a null exception.
        /// </summary>
        public Exception UndoRedoException { get; set; }

        public UndoRedoExceptionEventArgs(Exception exception)
        {
            Requires.NotNull(exception, "exception");

            this.UndoRedoException = exception;
        }
    }
}
