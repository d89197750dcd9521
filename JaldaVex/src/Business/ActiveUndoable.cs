using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Presentation.Data;

namespace JaldaVex.Business
{
	/// <summary>
	/// Controller between &lt;IUndoable&gt; data and the <c>IUndoRedoRedoParticipant</c> traget
	/// which is suppossed to be simplified and not aware of the undo/redo architecture.  
	/// </summary> 
	public class ActiveUndoable : IUndoable
	{
		readonly private IUndoRedoParticipant _participant;
		private object _value;


		/// <summary>
		/// Initializes a new instance of the <see cref="ActiveUndoable"/> class.
		/// </summary>
		/// <param name="participant">The participant.</param>
		/// <param name="value">The value.</param>
		public ActiveUndoable(IUndoRedoParticipant participant, object value)
		{
			Requires.NotNull(participant, "participant");

			_value = value;
			_participant = participant;
		}


		/// <summary>
		/// Batches the specified previous.
		/// </summary>
		/// <param name="previous">The previous.</param>
		/// <param name="current">The current.</param>
		/// <returns>the batched element</returns>
		public object Batch(object previous, object current)
		{
			return previous;
		}

		/// <summary>
		/// Redoes the specified state.
		/// </summary>
		/// <param name="state">The state.</param>
		/// <returns>the redoed element</returns>
		public object Redo(object state)
		{
			_participant.Redo(state);
			object previous = _value;
			_value = state;
			return previous;
		}

		/// <summary>
		/// Undoes the specified state.
		/// </summary>
		/// <param name="state">The state.</param>
		/// <returns>the undoed element</returns>
		public object Undo(object state)
		{
			_participant.Undo(state);
			object previous = _value;
			_value = state;
			return previous;
		}
	}
}
