using System;

namespace JaldaVex.Utility.UndoRedo
{
	/// <summary>
	/// Implement this interface to get events about undo/redo stacks of a delta view
	/// </summary>
	public interface IEditContextProvider
	{
		/// <summary>
		/// Raised when a change occurs in one of the stacks.
		/// </summary>
		event EventHandler StackChanged;
		/// <summary>
		/// Undo / Redo
		/// </summary>
		/// <param name="count">number of times to undo</param>
		void Execute(int count);
		/// <summary>
		/// Check whether undo or redo is possible
		/// </summary>
		bool CanExecute { get; }
	}
}
