/*
 * String constants for the analyzer record panel's choices of file format and recording mode.
 */
namespace MainModulePresentation.Views.Analyzer
{
    using JaldeMex.XXSoftware.BusinessLogic;
    using JaldeMex.XXSoftware.BusinessModel;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using JaldeMex.XXSoftware.Common;
    using Task = System.Threading.Tasks.Task;

    public static class RecordPanelChoices
    {
        /// <summary>
        /// Lowercase tokens for the two file format choices.
        /// </summary>
        public const string XmlFileFormat = "xml";
        public const string XlsxFileFormat = "xlsx";

        /// <summary>
        /// Mode tokens: an open-ended recording or one ending at a scheduled time.
        /// </summary>
        public const string InfiniteRecord = "infinite";
        public const string ScheduledRecord = "scheduled";

    }
}
