using System;
using System.ComponentModel;
using ALVATRO.ToolPattern.Presentation.Data;

namespace JaldaVex.Business
{
	/// <summary>
	/// Specific implementation of IEditContext interface.
	/// handles undo or redo operation.
	/// </summary>
	[System.CLSCompliant(false)]
	public interface IJaldaVexEditContext : IEditContext, INotifyPropertyChanged
	{
		/// <summary>
		/// Raised when an undo or redo fails asynchronously, because the exception cannot reach the
		/// caller.
		/// </summary>
		event EventHandler<UndoRedoExceptionEventArgs> UndoOrRedoExceptionRaised;

		/// <summary>
		/// Calling this method will call undo on the undo stack
		/// </summary>
		/// <param name="count">Defines how many actions to perform</param>
		void Undo(int count);

		/// <summary>
		/// Calling this method will call REDO on the REDO stack
		/// </summary>
		/// <param name="count">Defines how many extions to perform</param>
		void Redo(int count);

		/// <summary>
		/// Cleans both undo and redo stacks.
		/// </summary>
		void ClearBothStacks();
	}
}
