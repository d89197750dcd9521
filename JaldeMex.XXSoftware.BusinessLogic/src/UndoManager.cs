/*
 * Keeps a stack of earlier parameter values so that edits can be undone, most recent first.
 * RecordChange pushes an old value, Undo pops it back to the caller, and Reset clears the whole
 * history.
 */
namespace JaldeMex.XXSoftware.BusinessLogic
{
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class UndoManager : IUndoManager
    {
        private const int maxSize = 10000;
        /// <summary>
        /// The newest entry is on top. The number passed here is only an initial capacity, so it
        /// does not limit how many entries the stack can hold.
        /// </summary>
        private Stack<UndoSaveState> saveState = new Stack<UndoSaveState>(UndoManager.maxSize);

        public void RecordChange(Parameter parameter, string oldValue, string readableOldValue)
        {
            if(parameter != null)
            {
                bool isOkToStore = true;
                if(this.saveState.Any())
                {
                    UndoSaveState saved = this.saveState.First();
                    // Changes to the same address within one second of the top entry are not
                    // stored, so only the first old value stays. The timestamp of the top entry is
                    // never refreshed, so an edit 0.4 s after it is dropped and one 1.5 s after it
                    // is pushed.
                    if(saved.ParameterId == parameter.Address)
                    {
                        isOkToStore = DateTime.Now - saved.StateDate > new TimeSpan(0, 0, 1);
                    }
                }

                if(isOkToStore)
                {
                    this.saveState.TrimExcess();
                    this.saveState.Push(new UndoSaveState()
                    {
                        ParameterId = parameter.Address,
                        StateDate = DateTime.Now,
                        Value = oldValue
                    });
                }
            }
        }

        public void Reset()
        {
            this.saveState.Clear();
        }

        /// <summary>
        /// Returns null when there is nothing to undo.
        /// </summary>
        public UndoSaveState Undo()
        {
            UndoSaveState state = null;
            if(this.CanUndo)
            {
                state = this.saveState.Pop();
            }

            return state;
        }

        /// <summary>
        /// Gets a value indicating whether this instance can undo.
        /// </summary>
        /// <value>The can undo.</value>
        public bool CanUndo
        {
            get
            {
                return this.saveState.Any();
            }
        }
    }
}
