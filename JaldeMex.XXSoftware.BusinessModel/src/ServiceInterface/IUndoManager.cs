/*
 * Contract for recording a parameter's earlier value, in both raw and readable form, and for
 * resetting.
 */
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    public interface IUndoManager
    {
        void RecordChange(Parameter parameter, string oldValue, string readableOldValue);

        void Reset();
    }
}
