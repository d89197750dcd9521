/*
 * Extends the edit context with multi-step undo and redo. Each method calls the base single-step
 * operation count times. On the first exception it stops, clears one stack, and reports the
 * exception through UndoOrRedoExceptionRaised instead of returning it to the caller.
 */
using System;
using JaldaVex.Business;
using ALVATRO.ToolPattern.Presentation.Data;

namespace JaldaVex.Utility.UndoRedo
{
	/// <inheritdoc />
	public class JaldaVexEditContext : EditContext, IJaldaVexEditContext
	{
		/// <inheritdoc />
		public event EventHandler<UndoRedoExceptionEventArgs> UndoOrRedoExceptionRaised;

		private void RaiseException(Exception e)
		{
			UndoOrRedoExceptionRaised?.Invoke(this, new UndoRedoExceptionEventArgs(e));
		}

		/// <inheritdoc />
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception is rethrown")]
		public void Undo(int count)
		{
			try
			{
				// A count of 3 calls Undo() three times; zero or a negative count runs nothing.
				for (int i = count; i > 0; i--)
					Undo();
			}
			catch (Exception e)
			{
				// Steps that already completed are not rolled back. The exception is not rethrown,
				// so if no handler is subscribed it is dropped.
				ClearRedo();
				RaiseException(e);
			}
		}

		/// <inheritdoc />
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Exception is rethrown")]
		public void Redo(int count)
		{
			try
			{
				for (int i = count; i > 0; i--)
					Redo();
			}
			catch (Exception e)
			{
				// A failed redo clears the history stack, the counterpart of Undo clearing the
				// redo stack.
				ClearHistory();
				RaiseException(e);
			}
		}

		/// <inheritdoc />
		public void ClearBothStacks()
		{
			ClearRedo();
			ClearHistory();
		}
	}
}
