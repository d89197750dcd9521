using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldaVex.Business;
using JaldaVex.Utility.UndoRedo;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Presentation.Data;
using ALVATRO.ToolPattern.WorkItems;
using ALVATROSingleThreadingUIDispatcherHelper = MainModulePresentation.Helper.UIDispatcherHelper;

namespace MainModulePresentation.Service
{
    /// <summary>
    /// Service implementation for managing undo and redo operations in the application.
    /// Implements the IUndoManager interface from the Business Model service layer.
    /// </summary>
    [CLSCompliant(false)]
    public class UndoRedoService : IUndoManager, IUndoRedoParticipant
    {
        /// <summary>
        /// Last state pushed to the undo stack, kept so rapid edits of the same parameter can be
        /// merged into one undo step.
        /// </summary>
        private UndoSaveState lastInsertedState;
        private IJaldaVexEditContext editContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="UndoRedoService"/> class.
        /// </summary>
        /// <param name="controller">Controller of the component specify.</param>
        /// <exception cref="ArgumentNullException">If the controller parameter is null.</exception>
        public UndoRedoService(IController controller)
        {
            // Only the work item is checked; a null controller itself throws a
            // NullReferenceException here rather than ArgumentNullException.
            if (controller.WorkItem == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            WorkItem = controller.WorkItem;
            // The edit context is looked up once, by name, so the work item must already hold an
            // instance registered as "TheEditContext".
            this.editContext = this.WorkItem.GetInstance<IJaldaVexEditContext>("TheEditContext");
        }

        /// <summary>
        /// Gets the undo redo context.
        /// </summary>
        public IJaldaVexEditContext JaldaVexEditContext => this.editContext;

        /// <summary>
        /// Gets the component work item.
        /// </summary>
        public WorkItem WorkItem { get; }

        /// <summary>
        /// Gets the ParameterService to access the different parameters.
        /// </summary>
        public IParameterService ParameterService => this.WorkItem.GetService<IParameterService>();

        /// <summary>
        /// Method called by the ViewModel to track changes and update modification history.
        /// </summary>
        /// <param name="parameter">Parameter modified.</param>
        /// <param name="oldValue">Old value of the parameter.</param>
        /// <param name="readableOldValue">Old readable value of the parameter.</param>
        public void RecordChange(Parameter parameter, string oldValue, string readableOldValue)
        {
            if (parameter != null)
            {
                // Create an undo state for the changed value
                bool createNewState = true;
                // Edits to a different parameter always start a new undo state, whatever the
                // elapsed time.
                if (this.lastInsertedState != null && (this.lastInsertedState.ParameterId == parameter.Address))
                {
                    // Same parameter changed again within one second is folded into the previous
                    // state, so the undo restores the value from before the first edit of the
                    // burst. For example, edits at 0.0s, 0.4s and 0.9s give one undo entry; a
                    // further edit at 2.1s gives a second one.
                    createNewState = (DateTime.Now - this.lastInsertedState.StateDate) > new TimeSpan(0, 0, 1);
                }

                if (createNewState)
                {
                    // Only the old value is stored, so applying this state restores the parameter
                    // to what it was before the change.
                    this.lastInsertedState = new UndoSaveState { ParameterId = parameter.Address, StateDate = DateTime.Now, Value = oldValue };

                    // The unit decides how the undo display text is built; the text is produced
                    // lazily through the delegate when the entry is shown.
                    switch (parameter.Unit)
                    {
                        case ParameterUnit.None:
                            this.SubmitUndoRedoItem(
                            () =>
                            {
                                return $"[ {ParameterHelper.GetTranslatedParameterName(parameter)} = " + readableOldValue + " ] ";
                            }, this.lastInsertedState);
                            break;
                        // These units get a description of the value looked up by unit name,
                        // rather than a unit suffix.
                        case ParameterUnit.Ms:
                        case ParameterUnit.TenthOfSecond:
                        case ParameterUnit.MicroSecondAsMs:
                        case ParameterUnit.MicroSecond:
                            this.SubmitUndoRedoItem(
                                () =>
                            {
                                return $"[ {ParameterHelper.GetTranslatedParameterName(parameter)} = " + readableOldValue + " (" + this.ParameterService.GetParameterDescriptionUnitValue(parameter.Unit.ToString(), readableOldValue) + ") ] ";
                            }, this.lastInsertedState);
                            break;
                        // All remaining units show the value followed by the unit text from the
                        // parameter service.
                        default:
                            this.SubmitUndoRedoItem(
                                () =>
                                {
                                    return $"[ {ParameterHelper.GetTranslatedParameterName(parameter)} = " + readableOldValue + " (" + this.ParameterService.GetParameterUnit(parameter) + ") ] ";
                                }, this.lastInsertedState);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Method thats redoes a previously undone change.
        /// </summary>
        /// <param name="reference">Reference object.</param>
        public void Redo(object reference)
        {
            // Redo and Undo apply the same stored state; any reference that is not an
            // UndoSaveState is ignored.
            if (reference is UndoSaveState)
            {
                this.ParameterService.ApplyUndoState(reference as UndoSaveState);
            }
        }

        /// <summary>
        /// Method that undoes a previously saved change.
        /// </summary>
        /// <param name="reference">Reference object.</param>
        public void Undo(object reference)
        {
            if (reference is UndoSaveState)
            {
                this.ParameterService.ApplyUndoState(reference as UndoSaveState);
            }
        }

        /// <summary>
        /// Reset the Undo and Redo operation.
        /// </summary>
        public void Reset()
        {
            // Clearing the stacks is marshalled to the UI thread, as with submitting items, so it
            // does not race UI-bound undo lists.
            ALVATROSingleThreadingUIDispatcherHelper.Invoke(() =>
            {
                ((JaldaVexEditContext)this.JaldaVexEditContext).ClearBothStacks();
            });
        }

        /// <summary>
        /// Create and Submit an item into the undo stack. Creation of undoredo objects.
        /// </summary>
        /// <param name="displayName">Name of the collection to use.</param>
        /// <param name="state">State saved for the undo or redo operation.</param>
        private void SubmitUndoRedoItem(Func<string> displayName, UndoSaveState state)
        {
            /* retrieving info required for the undo buffer */
            var ALVATROAction = new EditAction((IEditContext)this.JaldaVexEditContext, displayName);
            // Reading DisplayName here evaluates the display-name delegate on the calling thread.
            var ADisplayname = ALVATROAction.DisplayName;

            /* Create the undoable ALVATRO object - registering the undo participant for call-back process */
            IUndoable UndoRedoable = new ActiveUndoable(this, state);

            // The item is added to the undo stack on the UI thread and waits for it, so
            // RecordChange returns only after the entry exists.
            ALVATROSingleThreadingUIDispatcherHelper.Invoke(() =>
            {
                /* adding the snapshot to the undo stack */
                ALVATROAction.Changed(UndoRedoable, state);
            });
        }
    }
}
