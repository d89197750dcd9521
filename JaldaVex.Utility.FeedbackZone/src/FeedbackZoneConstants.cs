using System.Diagnostics.CodeAnalysis;

namespace JaldaVex.Utility.FeedbackZone
{
    /// <summary>
    /// Holds only string constants; category names here are compared against FeedbackCategory
    /// values elsewhere.
    /// </summary>
    [SuppressMessage(
         "Microsoft.Design",
         "CA1053:StaticHolderTypesShouldNotHaveConstructors",
         Justification = "Only constant definition")]
    public class FeedbackZoneConstants
    {
        #region constants

        /// <summary>
        /// Error category allow to show only error message
        /// </summary>
        public const string ErrorCategory = "Error";

        /// <summary>
        /// Warning category allow to show only warning message
        /// </summary>
        public const string WarningCategory = "Warning";

        /// <summary>
        /// Information category allow to show only information message
        /// </summary>
        public const string InformationCategory = "Information";

        /// <summary>
        /// command that executes the FindTextCommmand
        /// </summary>
        public const string FindTextCommand = "FindText";

        /// <summary>
        /// command that executes the ClearOutputCommand
        /// </summary>
        public const string ClearOutputCommand = "ClearOutput";

        /// <summary>
        /// command that executes the WrapOutputCommand
        /// </summary>
        public const string WrapOutputCommand = "WrapOutput";

        /// <summary>
        /// command that executes the PrevMessageCommand
        /// </summary>
        public const string PrevMessageCommand = "PrevMessage";

        /// <summary>
        /// command that executes the NextMessageCommand
        /// </summary>
        public const string NextMessageCommand = "NextMessage";

        /// <summary>
        /// command that executes the SelectBufferCommand
        /// </summary>
        public const string SelectBufferCommand = "SelectBuffer";

        /// <summary>
        /// command that executes the RefreshBufferListCommand
        /// </summary>
        public const string RefreshBufferListCommand = "RefreshBufferList";

        /// <summary>
        /// command that executes the GotoSourceCommand
        /// </summary>
        public const string GotoSourceCommand = "GotoSource";

        /// <summary>
        /// command that executes the filter allowing only error messages
        /// </summary>
        public const string ToggleErrorsCommand = "ToggleErrors";

        /// <summary>
        /// command that executes the filter allowing only warning messages
        /// </summary>
        public const string ToggleWarningsCommand = "ToggleWarnings";

        /// <summary>
        /// command that executes the filter allowing only information messages
        /// </summary>
        public const string ToggleInformationsCommand = "ToggleInformations";

        /// <summary>
        /// command that executes the double click on a line
        /// </summary>
        public const string DoubleClickCommand = "DoubleClick";

        /// <summary>
        /// command that allows column sorting
        /// </summary>
        public const string SortColumnCommand = "SortColumn";

        /// <summary>
        /// command that allow to copy an item in the clipboard
        /// </summary>
        public const string CopyItemCommand = "CopyItem";

        /// <summary>
        /// Event to go to a source, inside the view.
        /// </summary>
        public const string InternalGotoSourceEvent = "InternalGotoSourceEvent";
        #endregion
    }
}
