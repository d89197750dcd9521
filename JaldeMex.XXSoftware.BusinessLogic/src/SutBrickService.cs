/*
 * Holds the identifiers used to address one product's data: a fixed product GUID, a version string
 * and two group names. The constructor combines them into two GroupSelector objects and sets a
 * series of tag-name properties to fixed keys. The connection object is handled separately.
 * InitializeSutConnect first disposes any existing SutConnect, then creates a new one and pings
 * it. DisposeSutConnect disposes it and clears the property, so the two can be called in any order
 * and repeatedly.
 */
using System;
using System.ComponentModel.Composition;

using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.SutBrick;
using JaldeMex.SutContracts;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// SUT Brick service.
    /// </summary>
    [Export(typeof(ISutBrickService))]
    public class SutBrickService : ISutBrickService
    {
        // Product unique ID.
        private readonly Guid ProductCode = new Guid("{06C6343C-4F99-46CA-8D8B-E8E22463A25E}");

        // Product Version
        private readonly string ProductVersion = "2.0.0.0";

        // Groups Name
        private readonly string GroupNameGeneral = "GeneralData";
        /// <summary>
        /// Both groups use the same product code and version and differ only in this name, so each
        /// GroupSelector addresses one group of the same product.
        /// </summary>
        private readonly string GroupNameProduct = "ProductData";

        /// <summary>
        /// Gets or sets the group selector general.
        /// </summary>
        /// <value>
        /// The group selector general.
        /// </value>
        public GroupSelector GroupSelectorGeneral { get; set; }

        /// <summary>
        /// Gets or sets the group selector product.
        /// </summary>
        /// <value>
        /// The group selector product.
        /// </value>
        public GroupSelector GroupSelectorProduct { get; set; }

        /// <summary>
        /// Gets or sets the SUT connect.
        /// </summary>
        /// <value>
        /// The SUT connect.
        /// </value>
        public SutConnect SutConnect { get; set; }

        // List of tag name available for use
        public string ProductStartCounter { get; set; }
        /// <summary>
        /// Each of these properties holds a key name, not a data value. Properties starting with
        /// Product get keys beginning "P_", and those starting with Application get keys beginning
        /// "A_". The setters are public, so a caller can replace a key after construction.
        /// </summary>
        public string ProductLanguage { get; set; }
        public string ProductDistanceUnit { get; set; }
        public string ProductRuntimeCounter { get; set; }
        public string ProductRuntimeMinMaxAvg { get; set; }
        public string ProductAutoDownloadCounter { get; set; }
        public string ProductPrintConfigCounter { get; set; }
        public string ProductDownloadConfigCounter { get; set; }
        public string ProductUploadConfigCounter { get; set; }
        public string ProductAnalyseEchoMinMaxAvg { get; set; }
        public string ProductRecordXmlFileCounter { get; set; }
        public string ProductRecordXlsxFileCounter { get; set; }
        public string ApplicationProductUsed { get; set; }
        public string ProductOutputFunctionCounter { get; set; }
        public string ProductPulseLenghtCounter { get; set; }
        public string ProductLossOfEchoesCounter { get; set; }
        public string ProductDelayCounter { get; set; }
        public string ProductAverageCounter { get; set; }
        public string ProductCycleTimeCounter { get; set; }
        public string ProductUnexpectedEchoesCounter { get; set; }
        public string ProductChangeONOFFCounter { get; set; }
        public string ProductMultiplexerCounter { get; set; }
        public string ProductGainCounter { get; set; }
        public string ProductHysteresisCounter { get; set; }
        public string ProductOffsetCounter { get; set; }
        public string ProductReflectorWindowCounter { get; set; }
        public string ProductPushButtonCounter { get; set; }
        public string ProductBurstCountCounter { get; set; }
        public string ProductEchoFilterCounter { get; set; }
        public string ProductMinimumWindowCounter { get; set; }
        public string ApplicationDetectionModeO1Used { get; set; }
        public string ApplicationDetectionModeO2Used { get; set; }
        public string ApplicationXXBoxFirmVersion { get; set; }
        public string ProductEcuNameWord { get; set; }
        public string ProductSourceAddress { get; set; }
        public string ProductDestAddress { get; set; }
        public string ProductNoiseDetectionState { get; set; }
        public string ProductNoiseDetectThreshold { get; set; }
        public string ProductNoiseDetectDelayOff { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SutBrickService" /> class.
        /// </summary>
        [ImportingConstructor]
        public SutBrickService()
        {
            // Create Group Selectors
            GroupSelectorGeneral = new GroupSelector(ProductCode, ProductVersion, GroupNameGeneral);
            // The selectors are built only here from the readonly fields, so changing the product
            // code, version or a group name takes effect only for instances created afterwards.
            GroupSelectorProduct = new GroupSelector(ProductCode, ProductVersion, GroupNameProduct);

            // The keys are abbreviations rather than copies of the property names. For example,
            // ProductHysteresisCounter maps to "P_HystCnt", so a key cannot be rebuilt from its
            // property name and must be edited here. The assignment order has no effect.
            ProductStartCounter = "P_StartCnt";
            ProductLanguage = "P_Language";
            ProductDistanceUnit = "P_DistanceUnit";
            ProductRuntimeCounter = "P_RuntimeCnt";
            ProductRuntimeMinMaxAvg = "P_Runtime_MMA";
            ProductAutoDownloadCounter = "P_AutoDownloadCnt";
            ProductPrintConfigCounter = "P_PrintConfigCnt";
            ProductDownloadConfigCounter = "P_DownloadConfigCnt";
            ProductUploadConfigCounter = "P_UploadConfigCnt";
            ApplicationProductUsed = "A_ProductUsed";
            ProductAnalyseEchoMinMaxAvg = "P_AnalyseEcho_MMA";
            ProductRecordXmlFileCounter = "P_RecordXmlFileCnt";
            ProductRecordXlsxFileCounter = "P_RecordXlsxFileCnt";
            ProductOutputFunctionCounter = "P_OutputFctCnt";
            ProductPulseLenghtCounter = "P_PulseLenghtCnt";
            ProductLossOfEchoesCounter = "P_LossOfEchoesCnt";
            ProductDelayCounter = "P_DelayCnt";
            ProductAverageCounter = "P_AverageCnt";
            ProductCycleTimeCounter = "P_CycleTimeCnt";
            ProductUnexpectedEchoesCounter = "P_UnexpEchoesCnt";
            ProductChangeONOFFCounter = "P_ChangeONOFFCnt";
            ProductMultiplexerCounter = "P_MultiplexCnt";
            ProductGainCounter = "P_GainCnt";
            ProductHysteresisCounter = "P_HystCnt";
            ProductOffsetCounter = "P_OffsetCnt";
            ProductReflectorWindowCounter = "P_ReflecWindowCnt";
            ProductPushButtonCounter = "P_PushButtonCnt";
            ProductBurstCountCounter = "P_BurstCountCnt";
            ProductEchoFilterCounter = "P_EchoFilterCnt";
            ProductMinimumWindowCounter = "P_MinWindowCnt";
            // These two keys differ only in their O1/O2 suffix and pair with the two
            // detection-mode properties.
            ApplicationDetectionModeO1Used = "A_DetModeO1";
            ApplicationDetectionModeO2Used = "A_DetModeO2";
            ApplicationXXBoxFirmVersion = "A_XXBoxFirmVersion";
            ProductEcuNameWord = "P_EcuNameWord";
            ProductSourceAddress = "P_SourceAddress";
            ProductDestAddress = "P_DestAddress";
            ProductNoiseDetectionState = "P_NoiseDetState";
            ProductNoiseDetectThreshold = "P_NoiseDetThreshold";
            ProductNoiseDetectDelayOff = "P_NoiseDetDelayOff";
        }

        /// <summary>
        /// Initializes the SUT connect.
        /// </summary>
        public void InitializeSutConnect()
        {
            // dispose SutConnect
            DisposeSutConnect();

            // Instance SutConnect
            SutConnect = new SutConnect();

            // Check connection
            string message;
            // Neither the out message nor any result is examined or returned, so a failed check is
            // noticed here only if PingService throws.
            SutConnect.PingService(out message);
        }

        /// <summary>
        /// Disposes the SUT connect.
        /// </summary>
        public void DisposeSutConnect()
        {
            // This guard makes the method safe to call before any connection exists or more than
            // once, which InitializeSutConnect relies on when it calls this first.
            if (SutConnect == null)
            {
                return;
            }

            SutConnect.Dispose();
            // Clearing the reference after Dispose stops a later call from disposing the same
            // object again, and callers see that no connection is open.
            SutConnect = null;
        }
    }
}
