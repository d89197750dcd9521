using System;
using System.ComponentModel.Composition;
using System.IO;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Records the analyzer's measures of the current sensor into the file the user chose, with the
    /// writer its extension names (.xml or .xlsx, see RecordAnalyzerFormat). A writer that stops the
    /// record (limit reached, folder gone) is reported through LimitReached or SaveFailed.
    /// </summary>
    [Export(typeof(IAnalyzerRecordService))]
    public class AnalyzerRecordService : IAnalyzerRecordService
    {
        /// <summary>
        /// Echo levels are percentages (MeasureData.SetEchoLevel).
        /// </summary>
        private const string LevelUnit = "%";

        private readonly IProjectService projectService;

        private readonly IParameterService parameterService;

        private readonly IUserSettingService userSettingService;

        private readonly IConfigurationProvider configuration;

        private IAnalyzerRecordWritter writter;

        private bool recording;

        /// <summary>
        /// Time of the first recorded measure: the timestamps are counted from it.
        /// </summary>
        private DateTime? referenceDate;

        private DateTime? lastRecordedTime;

        [ImportingConstructor]
        public AnalyzerRecordService(IProjectService projectService, IParameterService parameterService, IUserSettingService userSettingService, IConfigurationProvider configuration)
        {
            this.projectService = projectService;
            this.parameterService = parameterService;
            this.userSettingService = userSettingService;
            this.configuration = configuration;
        }

        public event EventHandler<LimitReachEventArgs> LimitReached;

        public event EventHandler<SavedFailedEventArgs> SaveFailed;

        public string CurrentFile { get; private set; }

        public string LastPathDialogFile { get; set; }

        /// <summary>
        /// Record period: a measure closer than this to the last recorded one is not recorded.
        /// </summary>
        public TimeSpan? TimestampThreshold { get; set; }

        /// <summary>
        /// An XML file that already holds measures is resumed (see XmlAnalyzerRecordWritter).
        /// </summary>
        public void CreateNewRecordFile(string filePath)
        {
            var format = (RecordAnalyzerFormat)Enum.Parse(typeof(RecordAnalyzerFormat), Path.GetExtension(filePath).TrimStart('.'), true);
            this.writter = format == RecordAnalyzerFormat.Xlsx ? (IAnalyzerRecordWritter)new XlsxAnalyzerRecordWritter() : new XmlAnalyzerRecordWritter();
            Sensor sensor = this.projectService.CurrentProject.CurrentSensor;
            this.writter.InitializeDocument(filePath, this.userSettingService.DistanceUnitALVATRO, LevelUnit, OutputUnit(sensor, 0), OutputUnit(sensor, 1), sensor, this.configuration);
            this.CurrentFile = filePath;
            this.referenceDate = null;
            this.lastRecordedTime = null;
        }

        public void StartRecording()
        {
            this.recording = this.writter != null;
        }

        /// <summary>
        /// Saves what the current file holds.
        /// </summary>
        public void StopRecording()
        {
            this.recording = false;
            if (this.writter != null && this.writter.HasCurrentFileWithData())
            {
                this.writter.Save();
            }
        }

        public void AddData(MeasureData data)
        {
            if (!this.recording || (this.lastRecordedTime.HasValue && this.TimestampThreshold.HasValue && data.Time - this.lastRecordedTime.Value < this.TimestampThreshold.Value))
            {
                return;
            }

            this.referenceDate = this.referenceDate ?? data.Time;
            try
            {
                this.writter.WriteData(new RecordMeasureData(data, this.referenceDate.Value), this.projectService.CurrentProject.CurrentSensor, this.parameterService);
                this.lastRecordedTime = data.Time;
            }
            catch (LimitReachException e)
            {
                this.recording = false;
                this.LimitReached?.Invoke(this, new LimitReachEventArgs(e));
            }
            catch (SaveFailedException e)
            {
                this.recording = false;
                this.SaveFailed?.Invoke(this, new SavedFailedEventArgs(e));
            }
        }

        private static string OutputUnit(Sensor sensor, int index)
        {
            return sensor.Outputs.Count > index ? (sensor.Outputs[index] as AnalogOutput)?.OutputUnit : null;
        }
    }
}
