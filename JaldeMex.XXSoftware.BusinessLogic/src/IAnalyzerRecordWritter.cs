/*
 * Declares how recorded measures are written to a file: a document is initialized for a sensor and
 * its units, measures are appended one at a time, and the result is saved or deleted.
 */
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Interface that defines the writing of recorded measures
    /// </summary>
    interface IAnalyzerRecordWritter
    {
        bool HasCurrentFileWithData();
        
        void Save();

        /// <summary>
        /// In the XML implementation, false means an existing file that already holds measures was
        /// reopened for appending.
        /// </summary>
        bool InitializeDocument(string filePath, UserDistanceUnit projectUnit, string levelUnit, string output1Unit, string output2Unit, Sensor currentSensor, IConfigurationProvider config);

        void WriteData(RecordMeasureData data, Sensor currentSensor, IParameterService paramService);

        void Delete(string filePath);
    }

    enum RecordAnalyzerFormat
    {
        Xml,
        Xlsx,
    }
}
