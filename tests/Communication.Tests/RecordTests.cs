/*
 * Feeds made-up measures to AnalyzerRecordService and reads back the file it writes. Record calls
 * the service in the record dialog's order: create file, start, add each measure, stop. Calling it
 * twice on one path therefore checks that recording resumes an existing file. Measures sit at
 * millisecond offsets from one fixed start, and each test writes into a new folder, so file counts
 * and roll-over names stay separate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Catalogue.Tests;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using Xunit;

/// <summary>
/// Recording the analyzer's measures (AnalyzerRecordService) to the file the record dialog chose, XML or XLSX.
/// </summary>
public class RecordTests
{
    private static readonly DateTime Start = new DateTime(2026, 1, 1, 12, 0, 0);

    private static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "records-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Measures taken that many milliseconds after the start.</summary>
    private static IEnumerable<MeasureData> Measures(params int[] milliseconds)
    {
        // Temperature and both echoes are fixed, so only the times differ. RawEcho1 of 2000 is
        // later compared with the parameter service's own conversion.
        return milliseconds.Select(x => new MeasureData { Time = Start.AddMilliseconds(x), Temperature = 1000, RawEcho1 = 2000, RawEcho2 = 4000 });
    }

    private static void Record(IAnalyzerRecordService records, string file, params int[] milliseconds)
    {
        records.CreateNewRecordFile(file);
        records.StartRecording();
        foreach (MeasureData measure in Measures(milliseconds))
        {
            records.AddData(measure);
        }

        records.StopRecording();
    }

    [CatalogueFact]
    public void MeasuresAreRecordedToXmlAtTheChosenPeriodAndTheSameFileGoesOnWhenChosenAgain()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            string file = Path.Combine(NewFolder(), "record1.xml");
            // With a 15 ms threshold, the first run keeps 0 and 20 but drops 10, which comes 10 ms
            // after the last kept measure. The second run's timestamps restart from its own first
            // measure, so 100 and 200 are written as 000 and 100.
            s.Records.TimestampThreshold = TimeSpan.FromMilliseconds(15);

            Record(s.Records, file, 0, 10, 20);
            Record(s.Records, file, 100, 200);

            XElement record = XDocument.Load(file).Root;
            Assert.Equal("XX18-1M-P", record.Attribute("Reference").Value);
            Assert.Equal(new[] { "00:00:00:000", "00:00:00:020", "00:00:00:000", "00:00:00:100" }, record.Elements("Measure").Select(x => x.Attribute("Timestamp").Value));
            Assert.Equal(s.Parameters.ConvertFromTimeOfFlight("2000"), record.Element("Measure").Attribute("Echo1Position").Value);
            // a resumed file is not rolled over on every measure
            Assert.Single(Directory.GetFiles(Path.GetDirectoryName(file)));
        }
    }

    [CatalogueFact]
    public void AResumedRecordWhoseLastFileIsEmptyKeepsTheFilledOnes()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            // The second file copies the first file's root and attributes but no measures, like an
            // empty roll-over file. Resuming is expected to put the new measure there and leave
            // record1.xml with its two.
            string folder = NewFolder(), file = Path.Combine(folder, "record1.xml"), second = Path.Combine(folder, "record1 (2).xml");
            Record(s.Records, file, 0, 10);
            XElement header = XDocument.Load(file).Root;
            header.RemoveNodes();
            header.Save(second);

            Record(s.Records, file, 100);

            Assert.Equal(2, XDocument.Load(file).Root.Elements("Measure").Count());
            Assert.Single(XDocument.Load(second).Root.Elements("Measure"));
        }
    }

    [CatalogueFact]
    public void AnXlsxRecordEndsAtItsLimitWithLimitReached()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            string file = Path.Combine(NewFolder(), "record1.xlsx");
            var reached = new List<LimitReachEventArgs>();
            s.Records.LimitReached += (sender, e) => reached.Add(e);

            // Five measures beyond the limit are sent, yet LimitReached is expected once. The
            // sheet should hold two header rows (reference, then column names) plus one row per
            // kept measure. rows[3] is the measure taken 1 ms after the first.
            Record(s.Records, file, Enumerable.Range(0, Box.Config.XLSX_MeasureFileDataLimitCount + 5).ToArray());

            Assert.Equal(Translation.AnalyzerRecordDiskLimitReach, reached.Single().exception.Message);
            using (SpreadsheetDocument document = SpreadsheetDocument.Open(file, false))
            {
                List<Row> rows = document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Row>().ToList();
                Assert.Equal(Box.Config.XLSX_MeasureFileDataLimitCount + 2, rows.Count);
                Assert.Equal("XX18-1M-P", rows[0].Elements<Cell>().ElementAt(1).InnerText);
                Assert.Equal("Timestamp", rows[1].Elements<Cell>().First().InnerText);
                Assert.Equal("00:00:00:001", rows[3].Elements<Cell>().First().InnerText);
            }
        }
    }

    [CatalogueFact]
    public void ARecordWhoseFolderDisappearsFailsWithSaveFailed()
    {
        using (var s = new Session("XX18-1M-P"))
        {
            string folder = NewFolder();
            var failed = new List<SavedFailedEventArgs>();
            s.Records.SaveFailed += (sender, e) => failed.Add(e);
            s.Records.CreateNewRecordFile(Path.Combine(folder, "record1.xml"));
            s.Records.StartRecording();
            s.Records.AddData(Measures(0).Single());

            // Deleting the folder after the first measure makes later writes fail. Two more
            // measures still raise only one SaveFailed, whose message names the file without its
            // folder.
            Directory.Delete(folder, true);
            s.Records.AddData(Measures(10).Single());
            s.Records.AddData(Measures(20).Single());

            Assert.Equal(string.Format(Translation.AnalyzerRecordSaveFailed, "record1.xml"), failed.Single().exception.Message);
        }
    }
}
