/*
 * Undoable step with Undo, Redo and a display-name delegate that is invoked on demand.
 */
using System;

namespace JaldaVex.Business
{
    public interface IUndoRedoItem
    {
        Func<string> DisplayName { get; }
        void Undo();
        void Redo();
    }
}
