/*
 * Measures are kept as rows in memory after InitializeDocument has reset the header and the row
 * list, and each call to WriteData adds one row and then checks the target folder, the free disk
 * space and the row count. Reaching a limit or failing ends the record: the row list becomes null,
 * so every later WriteData throws and Save does nothing. Save builds the whole sheet in one pass:
 * the header pairs, then column names taken from the first row's keys, then the values of every
 * row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using JaldeMex.XXSoftware.Common.Resource;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Exception;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Writes recorded measures to one Excel sheet: a row with the record's header values (as the
    /// XML record root), a row of column names, then one row per measure, with the XML record's
    /// names. The file ends at the XLSX record limit: it is saved and LimitReachException stops the
    /// recording. The measures stay in memory until the file is saved.
    /// </summary>
    class XlsxAnalyzerRecordWritter : IAnalyzerRecordWritter
    {
        /// <summary>
        /// Indexed by echo number minus one; only the first three or all five are used, depending
        /// on the sensor's echo count.
        /// </summary>
        private static readonly string[] EchoPositionNames = { XmlNames.MeasureEcho1Position, XmlNames.MeasureEcho2Position, XmlNames.MeasureEcho3Position, XmlNames.MeasureEcho4Position, XmlNames.MeasureEcho5Position };

        private static readonly string[] EchoLevelNames = { XmlNames.MeasureEcho1Level, XmlNames.MeasureEcho2Level, XmlNames.MeasureEcho3Level, XmlNames.MeasureEcho4Level, XmlNames.MeasureEcho5Level };

        /// <summary>
        /// Alternating names and values, written as the sheet's first row.
        /// </summary>
        private List<string> header;

        /// <summary>
        /// Measure rows (column name, value); null once the record has ended.
        /// </summary>
        private List<List<KeyValuePair<string, string>>> rows;

        /// <summary>
        /// Number of rows that ends the record, read from the configuration in InitializeDocument.
        /// </summary>
        private int measureFileDataLimitCount;

        /// <summary>
        /// Free space in bytes below which the record stops; the configuration gives it in
        /// gibibytes.
        /// </summary>
        private long measureFileFreeSpaceLimit;

        private string filePath;

        public bool HasCurrentFileWithData()
        {
            return this.rows != null && this.rows.Any();
        }

        public void Save()
        {
            // Also true after a record has ended, so an ended record is not written a second time.
            if (this.rows == null)
            {
                return;
            }

            using (SpreadsheetDocument document = SpreadsheetDocument.Create(this.filePath, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                WorksheetPart worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData(NewRow(this.header));
                // Column names come from the first row only, so a record with no measures has just
                // the header row.
                if (this.rows.Any())
                {
                    sheetData.Append(NewRow(this.rows[0].Select(x => x.Key)));
                }

                sheetData.Append(this.rows.Select(x => NewRow(x.Select(y => y.Value))));
                worksheetPart.Worksheet = new Worksheet(sheetData);
                // The workbook has one sheet, with id 1, named after the XML record element.
                workbookPart.Workbook = new Workbook(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = XmlNames.RecordElement }));
            }
        }

        /// <summary>
        /// Always starts a new record, which replaces the file when it is saved.
        /// </summary>
        public bool InitializeDocument(string filePath, UserDistanceUnit projectUnit, string levelUnit, string output1Unit, string output2Unit, Sensor currentSensor, IConfigurationProvider config)
        {
            this.filePath = filePath;
            this.measureFileDataLimitCount = config.XLSX_MeasureFileDataLimitCount;
            // For example, a configured 2 gives 2 × 1073741824 = 2147483648 bytes.
            this.measureFileFreeSpaceLimit = config.MeasureFileFreeSpaceLimit * 1073741824L;
            this.rows = new List<List<KeyValuePair<string, string>>>();
            // The start date uses the local clock.
            this.header = new List<string> { XmlNames.SensorReference, currentSensor.Reference, XmlNames.RecordStartDate, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), XmlNames.ProjectUnit, projectUnit.ToString() };
            if (currentSensor.IsEchoLevel)
            {
                this.header.AddRange(new[] { XmlNames.LevelUnit, levelUnit });
            }

            if (!string.IsNullOrEmpty(output1Unit))
            {
                this.header.AddRange(new[] { XmlNames.Output1Unit, output1Unit });
            }

            if (!string.IsNullOrEmpty(output2Unit))
            {
                this.header.AddRange(new[] { XmlNames.Output2Unit, output2Unit });
            }

            // No check can fail here, so the result is always true.
            return true;
        }

        public void WriteData(RecordMeasureData data, Sensor currentSensor, IParameterService paramService)
        {
            if (this.rows == null)
            {
                throw new LimitReachException(Translation.AnalyzerRecordDiskLimitReach);
            }

            // Discrete outputs are written as integers, others with two decimals (as in XML).
            var format = currentSensor.Outputs[0] is DiscreteOutput ? "0" : "0.00";
            // The order of these pairs is the column order.
            var row = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(XmlNames.MeasureTimestamp, data.TimestampString),
                new KeyValuePair<string, string>(XmlNames.MeasureTemperature, data.Data.TemperatureValue.ToString("0.00", CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>(XmlNames.MeasureOutput1, data.Data.GetOutputStateValue(currentSensor.Outputs[0], data.Data.OutputState1).ToString(format, CultureInfo.InvariantCulture)),
            };
            // The output 2 column is added only when the sensor has a dual output and this measure
            // carries its state.
            if (currentSensor.HasDualOutput && data.Data.OutputState2 != null)
            {
                row.Add(new KeyValuePair<string, string>(XmlNames.MeasureOutput2, data.Data.GetOutputStateValue(currentSensor.Outputs[1], (int)data.Data.OutputState2).ToString(format, CultureInfo.InvariantCulture)));
            }

            int[] echoes = { data.Data.Echo1, data.Data.Echo2, data.Data.Echo3, data.Data.Echo4, data.Data.Echo5 };
            int[] levels = { data.Data.Echo1Level, data.Data.Echo2Level, data.Data.Echo3Level, data.Data.Echo4Level, data.Data.Echo5Level };
            // A sensor with 5 echoes gives 5 columns; any other echo count gives 3.
            for (int i = 0; i < (currentSensor.NbEcho == 5 ? 5 : 3); i++)
            {
                // The echo positions are times of flight, converted to the user's distance unit by
                // the parameter service.
                row.Add(new KeyValuePair<string, string>(EchoPositionNames[i], paramService.ConvertFromTimeOfFlight($"{echoes[i]}")));
                if (currentSensor.IsEchoLevel)
                {
                    row.Add(new KeyValuePair<string, string>(EchoLevelNames[i], levels[i].ToString(CultureInfo.InvariantCulture)));
                }
            }

            // The row is added before the checks, so the measure that reaches the row limit is
            // part of the saved file.
            this.rows.Add(row);

            // The folder is checked on every measure; if it has gone, the unsaved measures are
            // dropped.
            if (!Directory.Exists(Path.GetDirectoryName(this.filePath)))
            {
                this.rows = null;
                throw new SaveFailedException(string.Format(Translation.AnalyzerRecordSaveFailed, Path.GetFileName(this.filePath)));
            }

            // The free space is read from the root of the drive that holds the file.
            if (new DriveInfo(Directory.GetDirectoryRoot(this.filePath)).AvailableFreeSpace < this.measureFileFreeSpaceLimit)
            {
                this.rows = null;
                throw new LimitReachException(Translation.AnalyzerRecordDiskLimitReach);
            }

            // For example, with a limit of 1000, the 1000th measure saves the file, and then
            // LimitReachException stops the record.
            if (this.rows.Count >= this.measureFileDataLimitCount)
            {
                try
                {
                    this.Save();
                }
                catch
                {
                    // Any failure of Save is reported as SaveFailedException, and the measures are
                    // dropped.
                    this.rows = null;
                    throw new SaveFailedException(string.Format(Translation.AnalyzerRecordSaveFailed, Path.GetFileName(this.filePath)));
                }

                // Cleared after a successful save, so a later Save call does not write the file
                // again.
                this.rows = null;
                throw new LimitReachException(Translation.AnalyzerRecordDiskLimitReach);
            }
        }

        public void Delete(string filePath)
        {
            // Deletes the path it is given, not the file of the current record.
            File.Delete(filePath);
        }

        /// <summary>
        /// Numbers are written as numbers, anything else as text.
        /// </summary>
        private static Row NewRow(IEnumerable<string> values)
        {
            double number;
            // A cell with no data type holds a number; any other text goes in as an inline string,
            // unchanged.
            return new Row(values.Select(x => double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                ? new Cell { CellValue = new CellValue(x) }
                : new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(x)) }));
        }
    }
}
