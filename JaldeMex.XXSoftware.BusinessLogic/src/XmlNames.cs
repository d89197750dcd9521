/*
 * Holds the element and attribute names shared by the project and measure-record XML files. A
 * record file has a Record root carrying Reference, StartDate, DistanceUnit and optional unit
 * attributes. Under it is one Measure child per sample, holding Timestamp, Temperature, output and
 * echo attributes.
 */
namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// all names which are used in xml files, to get or store measures
    /// </summary>
    class XmlNames
    {
        public const string ProjectElement = "Project";

        public const string ProjectLastModification = "LastModification";

        public const string ProjectCreationDate = "CreationDate";

        public const string ProjectBrand = "Brand";

        public const string ProjectFileName = "FileName";

        /// <summary>
        /// Also used by the record writer as the Record root attribute for the project unit, not
        /// only for projects.
        /// </summary>
        public const string ProjectUnit = "DistanceUnit";

        public const string SensorElement = "Sensor";

        /// <summary>
        /// Written on the Record root to identify the sensor that produced the measures.
        /// </summary>
        public const string SensorReference = "Reference";

        public const string ParameterElement = "Parameter";

        public const string ParameterAddress = "Address";

        public const string ParameterValue = "Value";

        public const string LevelUnit = "LevelUnit";

        public const string Output1Unit = "Output1Unit";

        public const string Output2Unit = "Output2Unit";

        public const string RecordElement = "Record";

        public const string RecordStartDate = "StartDate";

        public const string MeasureElement = "Measure";

        public const string MeasureOutput1 = "Output1";

        public const string MeasureOutput2 = "Output2";

        public const string MeasureTimestamp = "Timestamp";

        public const string MeasureTemperature = "Temperature";

        public const string MeasureEcho1Position = "Echo1Position";

        public const string MeasureEcho1Level = "Echo1Level";

        public const string MeasureEcho2Position = "Echo2Position";

        public const string MeasureEcho2Level = "Echo2Level";

        public const string MeasureEcho3Position = "Echo3Position";

        public const string MeasureEcho3Level = "Echo3Level";

        public const string MeasureEcho4Position = "Echo4Position";

        public const string MeasureEcho4Level = "Echo4Level";

        public const string MeasureEcho5Position = "Echo5Position";

        public const string MeasureEcho5Level = "Echo5Level";
    }
}
