/*
 * Component that undoes or redoes work identified by an opaque reference object.
 */
namespace JaldaVex.Business
{
    public interface IUndoRedoParticipant
    {
        void Undo(object reference);
        void Redo(object reference);
    }
}
