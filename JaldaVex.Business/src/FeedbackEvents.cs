using System.Diagnostics.CodeAnalysis;

namespace JaldaVex.Business
{
    /// <summary>
    /// Define all the message event raised during a process
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors",
    Justification = "The compiler create a public constructor by default. I don't want to create a fake private constructor just for that rule")]
    public class FeedbackEvents
    {
        // Used when the feedback wants to ask the UI to point to a certain source
        public static readonly string GotoSourceEvent = "GotoSourceEvent";
    }
}
