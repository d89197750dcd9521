namespace JaldaVex.Utility.UndoRedo
{
	/// <summary>
	/// Implement this interface to handle the undo / redo requests.
	/// </summary>
	public interface IUndoRedoExecutor
	{
		/// <summary>
		/// Undo / Redo
		/// </summary>
		/// <param name="count">number of times to undo</param>
		void Execute(int count);
	}
}
