using System;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Describes method used to get configuration parameters from XML config file.
    /// </summary>
    public interface IConfigurationProvider
    {
        /// <summary>
        /// Data sheet file url current culture.
        /// </summary>
        string DataSheetUrl { get; }

        /// <summary>
        /// Gets the type of the communication.
        /// </summary>
        string CommunicationType { get; }

        /// <summary>
        /// Record limit for CSV file.
        /// </summary>
        int XML_MeasureFileDataLimitCount { get; }

        /// <summary>
        /// Record limit for Excel file.
        /// </summary>
        int XLSX_MeasureFileDataLimitCount { get; }

        /// <summary>
        /// Stop recording when approach this limit of size.
        /// </summary>
        int MeasureFileFreeSpaceLimit { get; }

        /// <summary>
        /// Gets the xx software GUID.
        /// </summary>
        Guid ProductGuid { get; }

        /// <summary>
        /// Return URL to use for firmware bin download.
        /// </summary>
        string FirmwareDownloadUrl { get; }
    }
}
