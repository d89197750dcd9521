namespace ALVATRO.ToolPattern.Presentation.Data
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>A change that can be undone and redone; each call returns the state that reverts it.</summary>
    public interface IUndoable
    {
        /// <summary>Merges two successive states of one change into the state to keep.</summary>
        object Batch(object previous, object current);

        object Undo(object state);

        object Redo(object state);
    }

    /// <summary>The undo and redo history of an editor; the actions are listed most recent first.</summary>
    public interface IEditContext
    {
        event EventHandler UndoChanged;

        event EventHandler RedoChanged;

        IEnumerable<string> UndoActions { get; }

        IEnumerable<string> RedoActions { get; }

        bool CanUndo { get; }

        bool CanRedo { get; }
    }

    public interface IEditContextAware
    {
        IEditContext EditContext { get; }
    }

    /// <summary>A named kind of change in an edit context; each <see cref="Changed"/> records one step.</summary>
    public class EditAction
    {
        private readonly EditContext context;
        private readonly Func<string> displayName;

        public EditAction(IEditContext context, Func<string> displayName)
        {
            Requires.NotNull(context, nameof(context));
            Requires.NotNull(displayName, nameof(displayName));
            this.context = (EditContext)context;
            this.displayName = displayName;
        }

        public string DisplayName => this.displayName();

        /// <summary>Records a change: undoing it hands <paramref name="state"/> to <paramref name="undoable"/>.</summary>
        public void Changed(IUndoable undoable, object state)
        {
            Requires.NotNull(undoable, nameof(undoable));
            this.context.Push(new EditContext.Step(this, undoable, state));
        }
    }

    public class EditContext : IEditContext, INotifyPropertyChanged
    {
        private readonly Stack<Step> undoStack = new Stack<Step>();
        private readonly Stack<Step> redoStack = new Stack<Step>();

        public event EventHandler UndoChanged;

        public event EventHandler RedoChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public IEnumerable<string> UndoActions => this.undoStack.Select(s => s.Action.DisplayName).ToList();

        public IEnumerable<string> RedoActions => this.redoStack.Select(s => s.Action.DisplayName).ToList();

        public bool CanUndo => this.undoStack.Count > 0;

        public bool CanRedo => this.redoStack.Count > 0;

        /// <summary>Undoes the last change and makes it the next to redo.</summary>
        public void Undo()
        {
            Step step = this.undoStack.Pop();
            this.OnUndoChanged();
            this.redoStack.Push(new Step(step.Action, step.Undoable, step.Undoable.Undo(step.State)));
            this.OnRedoChanged();
        }

        /// <summary>Redoes the last undone change and makes it the next to undo.</summary>
        public void Redo()
        {
            Step step = this.redoStack.Pop();
            this.OnRedoChanged();
            this.undoStack.Push(new Step(step.Action, step.Undoable, step.Undoable.Redo(step.State)));
            this.OnUndoChanged();
        }

        public void ClearRedo()
        {
            this.redoStack.Clear();
            this.OnRedoChanged();
        }

        /// <summary>Forgets the changes that can be undone.</summary>
        public void ClearHistory()
        {
            this.undoStack.Clear();
            this.OnUndoChanged();
        }

        internal void Push(Step step)
        {
            this.undoStack.Push(step);
            this.OnUndoChanged();
            if (this.redoStack.Count > 0)
                this.ClearRedo();
        }

        private void OnUndoChanged()
        {
            Event.Raise(this.UndoChanged, this);
            Event.Raise(this.PropertyChanged, this, new PropertyChangedEventArgs(nameof(this.CanUndo)));
        }

        private void OnRedoChanged()
        {
            Event.Raise(this.RedoChanged, this);
            Event.Raise(this.PropertyChanged, this, new PropertyChangedEventArgs(nameof(this.CanRedo)));
        }

        internal sealed class Step
        {
            public Step(EditAction action, IUndoable undoable, object state)
            {
                this.Action = action;
                this.Undoable = undoable;
                this.State = state;
            }

            public EditAction Action { get; }

            public IUndoable Undoable { get; }

            public object State { get; }
        }
    }
}
