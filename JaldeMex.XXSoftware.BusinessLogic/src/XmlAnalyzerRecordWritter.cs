/*
 * Writes recorded sensor measures into a chain of XML files named name.ext, name (2).ext, name
 * (3).ext and so on. InitializeDocument stores the path and limits, then either reloads the last
 * existing file or creates a fresh Record root. WriteData adds one Measure element per call and
 * checks the folder and the free disk space. After the configured count, it saves the file, moves
 * to the next index and empties the root. Save writes the in-memory document to the file of the
 * current index, and Delete removes the base file and its numbered followers. A failed check sets
 * the document to null, so later writes throw until the writer is initialized again.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using JaldeMex.XXSoftware.Common.Resource;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Exception;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    class XmlAnalyzerRecordWritter : IAnalyzerRecordWritter
    {
        /// <summary>
        /// Placeholder inserted before the extension and later filled with the file index through
        /// string.Format; C:\r\rec.xml becomes C:\r\rec ({0}).xml, and index 3 gives C:\r\rec
        /// (3).xml.
        /// </summary>
        private const string fileSuffix = " ({0})";

        /// <summary>
        /// Current file
        /// </summary>
        private XDocument currentDoc;

        /// <summary>
        /// Number of measures per file before moving on to the next index.
        /// </summary>
        private int measureFileDataLimitCount;

        /// <summary>
        /// Minimum free bytes required on the drive, converted from the configured gigabytes.
        /// </summary>
        private long measureFileFreeSpaceLimit;

        /// <summary>
        /// Current file index
        /// </summary> 
        private int currentFileIndex;

        /// <summary>
        /// Count of measures stored in the current document
        /// </summary> 
        private int countCache;

        private string filePath;

        /// <summary>
        /// Base path carrying the ({0}) placeholder, set by InitializeDocument.
        /// </summary>
        private string filePathWithSuffix;

        /// <summary>
        /// True only when a document exists and holds at least one measure; right after a rollover
        /// the root is empty, so this is false until the next write.
        /// </summary>
        public bool HasCurrentFileWithData()
        {
            return this.currentDoc != null && this.currentDoc.Descendants(XmlNames.MeasureElement).Any();
        }

        /// <summary>
        /// Keeps the folder and extension and places the placeholder directly after the file name.
        /// </summary>
        private string addSuffixToFilename(string filePath)
        {
            string folder = System.IO.Path.GetDirectoryName(filePath);
            string pathName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            string extension = System.IO.Path.GetExtension(filePath);
            return System.IO.Path.Combine(folder, pathName + fileSuffix + extension);
        }

        /// <summary>
        /// Index 1 maps to the plain path and higher indexes to the suffixed pattern; nothing is
        /// written while the document is null.
        /// </summary>
        public void Save()
        {
            if (this.currentDoc != null)
            {
                if (this.currentFileIndex == 1)
                {
                    this.currentDoc.Save(this.filePath);
                }
                else
                {
                    this.currentDoc.Save(string.Format(this.filePathWithSuffix, this.currentFileIndex));
                }
            }
        }

        /// <summary>
        /// Reads the limits from config. Returns false when the existing record set already holds
        /// measures. In that case the loaded last file stays current, and WriteData appends to it at
        /// the loaded index. Otherwise it returns true and starts a fresh document at index 1, or at
        /// the index of the last file when that file holds no measures, so filled files are kept.
        /// </summary>
        public bool InitializeDocument(string filePath, UserDistanceUnit projectUnit, string levelUnit, string output1Unit, string output2Unit, Sensor currentSensor, IConfigurationProvider config)
        {
            this.filePath = filePath;
            this.filePathWithSuffix = this.addSuffixToFilename(filePath);
            this.measureFileDataLimitCount = config.XML_MeasureFileDataLimitCount;
            // For example, a configured limit of 2 gives 2147483648 bytes.
            this.measureFileFreeSpaceLimit = config.MeasureFileFreeSpaceLimit * 1073741824L;
            this.currentFileIndex = 1;

            if (File.Exists(filePath))
            {

                // LoadFile sets currentDoc and currentFileIndex as side effects. When it returns
                // null the document is overwritten below and the index of the empty file is kept.
                var dateTime = this.LoadFile();
                if (dateTime != null)
                {
                    return false;
                }
            }
            // Reached for a missing file or one without measures, so the count restarts for the
            // fresh document.
            this.countCache = 0;
            DateTime now = DateTime.Now;

            this.currentDoc = new XDocument();
            XElement root = new XElement(XmlNames.RecordElement);

            root.Add(new XAttribute(XmlNames.SensorReference, currentSensor.Reference));
            // Uses the local clock. The slash in this custom format follows the current culture's
            // date separator, and LoadFile parses the value back with the current culture.
            root.Add(new XAttribute(XmlNames.RecordStartDate, now.ToString("yyyy/MM/dd HH:mm:ss")));
            root.Add(new XAttribute(XmlNames.ProjectUnit, projectUnit.ToString()));

            // The level and output unit attributes appear only when they apply, so readers must
            // treat them as optional.
            if (currentSensor.IsEchoLevel)
            {
                root.Add(new XAttribute(XmlNames.LevelUnit, levelUnit));
            }
            if (!String.IsNullOrEmpty(output1Unit))
            {
                root.Add(new XAttribute(XmlNames.Output1Unit, output1Unit));
            }
            if (!String.IsNullOrEmpty(output2Unit))
            {
                root.Add(new XAttribute(XmlNames.Output2Unit, output2Unit));
            }

            this.currentDoc.Add(root);
            return true;
        }

        /// <summary>
        /// Finds the highest existing index by probing name (2), name (3) and so on until the first
        /// gap, then loads that file. With rec.xml, rec (2).xml and rec (3).xml present, probing
        /// stops at 4, so rec (3).xml is read and the index becomes 3. With no suffixed file, the
        /// base file and index 1 are used.
        /// </summary>
        private DateTime? LoadFile()
        {
            int index = 2;

            while (File.Exists(string.Format(this.filePathWithSuffix, index)))
            {
                index++;
            }

            string currentFileToRead = index == 2 ? this.filePath : string.Format(this.filePathWithSuffix, index - 1);

            this.currentFileIndex = index - 1;

            using (StreamReader reader = new StreamReader(currentFileToRead))
            {
                currentDoc = XDocument.Load(reader);
                // Only a root named Record is counted; any other root returns null, and the caller
                // then replaces the document.
                if (currentDoc.Elements().Any(x => x.Name.LocalName == XmlNames.RecordElement))
                {
                    XElement recordElt = this.currentDoc.Element(XmlNames.RecordElement);
                    this.countCache = this.currentDoc.Element(XmlNames.RecordElement).Elements(XmlNames.MeasureElement).Count();
                    if (this.countCache > 0)
                    {
                        // The returned date only signals that measures exist; the caller checks it
                        // for null alone.
                        return DateTime.Parse(recordElt.Attribute(XmlNames.RecordStartDate).Value);
                    }
                }
            }
            return null;
        }

        public void WriteData(RecordMeasureData data, Sensor currentSensor, IParameterService paramService)
        {
            // A null document means initialization never ran or an earlier check failed.
            if (this.currentDoc == null)
            {
                throw new LimitReachException(Translation.AnalyzerRecordDiskLimitReach);
            }

            XElement measureElt = new XElement(XmlNames.MeasureElement);

            #region Write attribute in measure element
            XAttribute attr = new XAttribute(XmlNames.MeasureTimestamp, data.TimestampString);
            measureElt.Add(attr);

            attr = new XAttribute(XmlNames.MeasureTemperature, data.Data.TemperatureValue.ToString("0.00", CultureInfo.InvariantCulture));
            measureElt.Add(attr);

            // Number format for both output values: a discrete first output is written as an
            // integer such as 3, any other with two decimals such as 12.50.
            var separator = "0.00";
            if (currentSensor.Outputs[0] is DiscreteOutput)
            {
                separator = "0";
            }

            attr = new XAttribute(XmlNames.MeasureOutput1, data.Data.GetOutputStateValue(currentSensor.Outputs[0], data.Data.OutputState1).ToString(separator, CultureInfo.InvariantCulture));
            measureElt.Add(attr);
            // Output2 is written only for dual-output sensors whose second state is present.
            if (currentSensor.HasDualOutput && data.Data.OutputState2 != null)
            {
                attr = new XAttribute(XmlNames.MeasureOutput2, data.Data.GetOutputStateValue(currentSensor.Outputs[1], (int)data.Data.OutputState2).ToString(separator, CultureInfo.InvariantCulture));
                measureElt.Add(attr);
            }

            // Echo positions pass through the parameter service's time-of-flight conversion;
            // levels are added only for echo-level sensors.
            attr = new XAttribute(XmlNames.MeasureEcho1Position, paramService.ConvertFromTimeOfFlight($"{data.Data.Echo1}"));
            measureElt.Add(attr);
            if (currentSensor.IsEchoLevel)
            {
                attr = new XAttribute(XmlNames.MeasureEcho1Level, data.Data.Echo1Level);
                measureElt.Add(attr);
            }
            attr = new XAttribute(XmlNames.MeasureEcho2Position, paramService.ConvertFromTimeOfFlight($"{data.Data.Echo2}"));
            measureElt.Add(attr);
            if (currentSensor.IsEchoLevel)
            {
                attr = new XAttribute(XmlNames.MeasureEcho2Level, data.Data.Echo2Level);
                measureElt.Add(attr);
            }
            attr = new XAttribute(XmlNames.MeasureEcho3Position, paramService.ConvertFromTimeOfFlight($"{data.Data.Echo3}"));
            measureElt.Add(attr);
            if (currentSensor.IsEchoLevel)
            {
                attr = new XAttribute(XmlNames.MeasureEcho3Level, data.Data.Echo3Level);
                measureElt.Add(attr);
            }
            // Echoes 4 and 5 are written only for sensors reporting exactly five echoes.
            if (currentSensor.NbEcho == 5)
            {
                attr = new XAttribute(XmlNames.MeasureEcho4Position, paramService.ConvertFromTimeOfFlight($"{data.Data.Echo4}"));
                measureElt.Add(attr);
                if (currentSensor.IsEchoLevel)
                {
                    attr = new XAttribute(XmlNames.MeasureEcho4Level, data.Data.Echo4Level);
                    measureElt.Add(attr);
                }
                attr = new XAttribute(XmlNames.MeasureEcho5Position, paramService.ConvertFromTimeOfFlight($"{data.Data.Echo5}"));
                measureElt.Add(attr);
                if (currentSensor.IsEchoLevel)
                {
                    attr = new XAttribute(XmlNames.MeasureEcho5Level, data.Data.Echo5Level);
                    measureElt.Add(attr);
                }
            }
            #endregion

            // The measure is added in memory before the checks below, so a failed check discards
            // it together with the rest of the unsaved document.
            XElement root = this.currentDoc.Elements().First();
            root.Add(measureElt);

            // Free space is measured on the root drive of the record path.
            System.IO.DriveInfo drive = new DriveInfo(System.IO.Directory.GetDirectoryRoot(this.filePath));

            if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(this.filePath)) || !System.IO.Directory.Exists(drive.Name))
            {
                this.currentDoc = null;
                throw new SaveFailedException(string.Format(Translation.AnalyzerRecordSaveFailed, System.IO.Path.GetFileName(this.filePath)));
            }

            if (drive.AvailableFreeSpace < this.measureFileFreeSpaceLimit)
            {
                this.currentDoc = null;
                throw new LimitReachException(Translation.AnalyzerRecordDiskLimitReach);
            }

            // With a limit of 1000, the 1000th measure in the file triggers a save. The index then
            // advances and the root's children are removed while its attributes stay, so the next
            // file starts with the same header. After a reload, counting continues from the
            // measures already in that file.
            if (++this.countCache >= this.measureFileDataLimitCount)
            {
                try
                {
                    this.Save();
                }
                catch
                {
                    this.currentDoc = null;
                    throw new SaveFailedException(string.Format(Translation.AnalyzerRecordSaveFailed, System.IO.Path.GetFileName(this.filePath)));
                }
                this.currentFileIndex++;
                root.RemoveNodes();
                this.countCache = 0;
            }
        }

        /// <summary>
        /// Count all measures
        /// </summary>
        public int Count()
        {
            // Returns -1 when no document exists; otherwise it counts only the measures in memory,
            // that is, those of the current file.
            int res = -1;
            if (this.currentDoc != null)
            {
                return this.currentDoc.Element(XmlNames.RecordElement).Elements(XmlNames.MeasureElement).Count();
            }

            return res;
        }

        /// <summary>
        /// Suffixed files are removed only when the base file exists, and deletion stops at the
        /// first missing index.
        /// </summary>
        public void Delete(string filePath)
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);

                string filePathSuffix = this.addSuffixToFilename(filePath);
                int index = 2;
                while (true)
                {
                    var file = string.Format(filePathSuffix, index++);
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
    }
}
