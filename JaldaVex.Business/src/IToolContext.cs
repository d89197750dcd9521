using ALVATRO.ToolPattern.Presentation.Data;
using ALVATRO.ToolPattern.Presentation.UIComposition;

namespace JaldaVex.Business
{
	/// <summary>
	/// Toolkit context, it's a service that keep reference toward :
	///      - The global edit context
	///      - The presentation conductor.
	/// </summary>
	[System.CLSCompliant(false)]
	public interface IToolContext
	{
		// Return the Composition conductor
		IPresentationConductor PresentationConductor { get; }

		// Return the Edit Context
		IEditContext EditContext { get; }

	}
}
