using JaldeMex.SutBrick;
using JaldeMex.SutContracts;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Describes method and use of SutBrick service.
    /// </summary>
    public interface ISutBrickService
    {
        /// <summary>
        /// Gets or sets the group selector GENERAL.
        /// </summary>
        GroupSelector GroupSelectorGeneral { get; set; }

        /// <summary>
        /// Gets or sets the group selector PRODUCT.
        /// </summary>
        GroupSelector GroupSelectorProduct { get; set; }

        /// <summary>
        /// Gets or sets the SutConnect use to comunicate with Core.
        /// </summary>
        SutConnect SutConnect { get; set; }

        /// <summary>
        /// Gets or sets the message that describes the "Product start Counter".
        /// </summary>
        string ProductStartCounter { get; set; }

        /// <summary>
        /// Gets or sets the message that describes the "Product language".
        /// </summary>
        string ProductLanguage { get; set; }

        /// <summary>
        /// Gets or sets the message that describes the "Product distance unit".
        /// </summary>
        string ProductDistanceUnit { get; set; }

        /// <summary>
        /// Gets the message that describes the "Product run time counter".
        /// </summary>
        string ProductRuntimeCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product MIN, MAX, AVG".
        /// </summary>
        string ProductRuntimeMinMaxAvg { get; }

        /// <summary>
        /// Gets the message that describes the "Product auto download counter".
        /// </summary>
        string ProductAutoDownloadCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product print config counter".
        /// </summary>
        string ProductPrintConfigCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product download config counter".
        /// </summary>
        string ProductDownloadConfigCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product upload config counter".
        /// </summary>
        string ProductUploadConfigCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product product used".
        /// </summary>
        string ApplicationProductUsed { get; }

        /// <summary>
        /// Gets the message that describes the "Product analyse echo ON/OFF".
        /// </summary>
        string ProductAnalyseEchoMinMaxAvg { get; }

        /// <summary>
        /// Gets the message that describes the "Product record XML file counter".
        /// </summary>
        string ProductRecordXmlFileCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product record XLSX file counter".
        /// </summary>
        string ProductRecordXlsxFileCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product output function counter".
        /// </summary>
        string ProductOutputFunctionCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product pulse lenght counter".
        /// </summary>
        string ProductPulseLenghtCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product loss of echo counter".
        /// </summary>
        string ProductLossOfEchoesCounter { get; }

        /// <summary>
        /// Gets the  message that describes the "Product delay counter".
        /// </summary>
        string ProductDelayCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product average counter".
        /// </summary>
        string ProductAverageCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product cycle time counter".
        /// </summary>
        string ProductCycleTimeCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product unexpected echoes counter".
        /// </summary>
        string ProductUnexpectedEchoesCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product change ON OFF counter".
        /// </summary>
        string ProductChangeONOFFCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product multiplexer counter".
        /// </summary>
        string ProductMultiplexerCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product gain counter".
        /// </summary>
        string ProductGainCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product hysteresis counter".
        /// </summary>
        string ProductHysteresisCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product offset counter".
        /// </summary>
        string ProductOffsetCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product reflector window counter".
        /// </summary>
        string ProductReflectorWindowCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product push button counter".
        /// </summary>
        string ProductPushButtonCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product burst count counter".
        /// </summary>
        string ProductBurstCountCounter { get; }

        /// <summary>
        /// Gets the  message that describes the "Product echo filter counter".
        /// </summary>
        string ProductEchoFilterCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Product minimum window counter".
        /// </summary>
        string ProductMinimumWindowCounter { get; }

        /// <summary>
        /// Gets the message that describes the "Application calculation used for O1 with modes".
        /// </summary>
        string ApplicationDetectionModeO1Used { get; }

        /// <summary>
        /// Gets the message that describes the "Application calculation used for O2 with modes".
        /// </summary>
        string ApplicationDetectionModeO2Used { get; }

        /// <summary>
        /// Gets the message that describes the "Application to Box firmware version".
        /// </summary>
        string ApplicationXXBoxFirmVersion { get; }

        /// <summary>
        /// Gets the message that describes the "Product CAN ECU MISC CONFIG".
        /// </summary>
        string ProductEcuNameWord { get; }

        /// <summary>
        /// Gets the message that describes the "Product CAN source address counter".
        /// </summary>
        string ProductSourceAddress { get; }

        /// <summary>
        /// Gets the message that describes the "Product CAN destination address counter".
        /// </summary>
        string ProductDestAddress { get; }

        /// <summary>
        /// Gets the message that describes the "Product noise detection state", in the style of the
        /// other read-only product messages. The DND values in NoiseDetectionStateValue are 0 for
        /// Disabled and 2 for Enabled; no value 1 is defined.
        /// </summary>
        string ProductNoiseDetectionState { get; }

        /// <summary>
        /// Gets the message that describes the "Product noise detection threshold".
        /// </summary>
        string ProductNoiseDetectThreshold { get; }

        /// <summary>
        /// Gets the message that describes the "Product noise detection delay off".
        /// </summary>
        string ProductNoiseDetectDelayOff { get; }

        /// <summary>
        /// Initializes the SutConnect object.
        /// </summary>
        void InitializeSutConnect();

        /// <summary>
        /// Disposes the SutConnect object.
        /// </summary>
        void DisposeSutConnect();
    }
}
