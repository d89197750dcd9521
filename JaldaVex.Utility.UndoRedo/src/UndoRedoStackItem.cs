/*
 * Menu entry for one undo or redo stack position. Its text is the action name plus #order, and
 * clicking it passes order to the executor as the step count.
 */
using System;
using System.Windows.Input;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;

namespace JaldaVex.Utility.UndoRedo
{
	public class UndoRedoStackItem : FixedTextMenuButtonItem
	{
		internal class UndoItemCommand : ICommand
		{
			public event EventHandler CanExecuteChanged;

			private readonly IUndoRedoExecutor _executor;
			private readonly int _count;

			internal UndoItemCommand(IUndoRedoExecutor executor, int count)
			{
				_executor = executor;
				_count = count;
			}

			/// <summary>
			/// Always enabled; it does no check against the current stack.
			/// </summary>
			public bool CanExecute(object parameter)
			{
				return true;
			}

			public void Execute(object parameter)
			{
				_executor.Execute(_count);
			}
		}

		private readonly UndoItemCommand _undoItemCommand;

		public override ICommand Command => _undoItemCommand;

		/// <summary>
		/// Text "Move" with order 2 gives the header and tooltip "Move#2".
		/// </summary>
		public UndoRedoStackItem(string text, int order, IUndoRedoExecutor executor) : base($"{text}#{order}")
		{
			_undoItemCommand = new UndoItemCommand(executor, order);
		}
	}
}
