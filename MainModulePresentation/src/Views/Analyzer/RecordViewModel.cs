/*
 * Backs the analyzer record popup, where the user picks an output file, a sampling period and an
 * optional record duration before recording starts. The chosen file's extension sets FileFormat,
 * which rewrites the path's extension, forces Duration to infinite for xlsx and refreshes the
 * RecordDuration label. When shown in milliseconds, the sampling period is held at or above the
 * cycle detection time parameter, and it is pushed to the record service as TimestampThreshold. OK
 * creates the record file, starts recording, schedules an end in scheduled mode and closes the
 * popup. When a connection exists, it also increments a per-format counter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.Views.Analyzer
{
    [System.CLSCompliant(false)]
    public class RecordViewModel : PopupViewModelBase
    {
        /// <summary>
        /// Used as the file name both at construction and each time the save dialog opens, so the
        /// initial format is xml.
        /// </summary>
        public const string DefaultRecordFileName = "record1.xml";
        private static readonly PropertyChangedEventArgs fileFormatEventArgs = ObservableHelper.CreateArgs<RecordViewModel>(x => x.FileFormat);
        private string fileFormat;

        /// <summary>
        /// Holds the display text for the path, possibly shortened by SetCurrentRecordFile;
        /// SaveFile keeps the full path.
        /// </summary>
        private static readonly PropertyChangedEventArgs selectedFileNameEventArgs = ObservableHelper.CreateArgs<RecordViewModel>(x => x.SelectedFileName);
        private string selectedFileName;

        private readonly SimpleCommand<object, object> openRecordFileCommand;

        public IAnalyzerRecordService RecordService { get; private set; }

        public IParameterService ParameterService { get; private set; }

        public ISaveFileService SaveFileService { get; private set; }

        public IUserSettingService UserSettingService { get; private set; }

        public ITaskScheduler TaskScheduler { get; private set; }

        public IConfigurationProvider Config { get; private set; }
        public ISutBrickService SutBrickService { get; private set; }

        /// <summary>
        /// File, duration
        /// </summary>
        /// <param name="msgBoxService"></param>
        /// <param name="recordService"></param>
        /// <param name="paramService"></param>
        /// <param name="projectService"></param>
        /// <param name="saveFileService"></param>
        /// <param name="userSettingService"></param>
        /// <param name="scheduler"></param>
        /// <param name="config"></param>
        /// <param name="logService"></param>
        /// <param name="sutBrickService"></param>
        public RecordViewModel(IMessageBoxService msgBoxService, IAnalyzerRecordService recordService, IParameterService paramService, IProjectService projectService, ISaveFileService saveFileService, IUserSettingService userSettingService, ITaskScheduler scheduler, IConfigurationProvider config, ILogService logService, ISutBrickService sutBrickService) : base(msgBoxService, logService)
        {
            RecordService = recordService;
            ParameterService = paramService;
            SaveFileService = saveFileService;
            UserSettingService = userSettingService;
            TaskScheduler = scheduler;
            Config = config;
            SutBrickService = sutBrickService;
            RefreshTitle();

            this.openRecordFileCommand = new SimpleCommand<object, object>(x => this.CanExecuteOpenRecordFileCommand, x => this.ExecuteOpenRecordFileCommand());
            this.okCommand = new SimpleCommand<object, object>(x => this.CanExecuteOkCommand, x => this.ExecuteOkCommand());

            // UserTimeSpan is the sampling period; its minimum is set later by
            // UpdateTimestampThreshold according to the chosen unit.
            this.UserTimeSpan = new IntUpDownEditorViewModel(MessageBoxService, logService);
            this.UserTimeSpan.MaxValue = 1000;

            // Changing either the period value or its unit recomputes the threshold sent to the
            // record service and the RecordDuration label.
            this.UserTimeSpan.OnValueChanged += (sender, args) =>
            {
                UpdateTimestampThreshold();
                UpdateRecordDuration();
            };
            this.CurrentUnitTimeOnValueChanged += (sender, args) =>
            {
                UpdateTimestampThreshold();
                UpdateRecordDuration();
            };

            // RecordTimeSpan is the length of a scheduled recording, bounded 1 to 1000; with
            // CurrentUnitRecordTime set to Second below it starts at one second.
            this.RecordTimeSpan = new IntUpDownEditorViewModel(MessageBoxService, logService);
            this.RecordTimeSpan.MinValue = 1;
            this.RecordTimeSpan.MaxValue = 1000;
            this.RecordTimeSpan.Value = 1;

            this.CurrentUnitRecordTime = Times.Second;
            // Sets the unit to Millisecond and the value to three times the cycle detection time.
            // The unit-change handler wired above may run here, and it reads ParameterService,
            // RecordService and Config, so these must already be assigned.
            this.SetDefaultUserTimeStime();
            if (!Directory.Exists(UserSettingService.GetDefaultSaveDirectory()))
                Directory.CreateDirectory(UserSettingService.GetDefaultSaveDirectory());

            // Starts from the directory last chosen in the save dialog if it still exists,
            // otherwise from the default save directory.
            if (RecordService.LastPathDialogFile != null && Directory.Exists(RecordService.LastPathDialogFile))
                SetCurrentRecordFile(Path.Combine(RecordService.LastPathDialogFile, DefaultRecordFileName));
            else
                SetCurrentRecordFile(Path.Combine(UserSettingService.GetDefaultSaveDirectory(), DefaultRecordFileName));

            // Duration must be one of the two keys handled in ExecuteOkCommand, "infinite" or
            // "scheduled".
            Duration = "infinite";
            // The condition compares the sampling period with the cycle detection time parameter,
            // read as milliseconds. It holds when no sensor is present or when the period is
            // shorter. The message is empty without a sensor; otherwise it shows the parameter
            // value with its unit.
            this.UserTimeSpan.AddRule(new DynamicDescriptionRule(IntUpDownEditorViewModel.ValueEventArgs.PropertyName, () => !projectService.HasCurrentSensor ? "" : string.Format(Translation.BusinessErrorValidationMessageLowerThanMin, ParameterService.ReadParameter(ParameterId.CycleDetectionTime) + ParameterService.GetParameterUnit(ParameterService.GetParameter(ParameterId.CycleDetectionTime)))
                , x => !projectService.HasCurrentSensor || TimeSpanConv(userTimeSpan.Value, CurrentUnitTime) < new TimeSpan(0, 0, 0, 0, int.Parse(ParameterService.ReadParameter(ParameterId.CycleDetectionTime)))));
            // The condition holds only in scheduled mode when the sampling period is longer than
            // the record duration, for example a 2 Second period with a 1 Second duration.
            this.RecordTimeSpan.AddRule(new DynamicDescriptionRule(
                IntUpDownEditorViewModel.ValueEventArgs.PropertyName,
                () => Translation.AnalyzerRecordDurationMustBeGreaterThanPeriodErrorMessage,
                x => Duration == "scheduled"
                && TimeSpanConv(userTimeSpan.Value, CurrentUnitTime) > TimeSpanConv(RecordTimeSpan.Value, CurrentUnitRecordTime)
            ));

            // When the cycle detection time changes, the period is reset to its default from the
            // new value. UserTimeSpan is then re-announced so bindings re-read the same editor
            // object.
            paramService.ParameterChanged += (sender, eventArg) =>
            {
                if (eventArg.Parameter.Address == ParameterId.CycleDetectionTime)
                {
                    this.SetDefaultUserTimeStime();
                    base.NotifyPropertyChanged(userTimeSpanEventArgs);
                }
            };
        }

        public void RefreshTitle() { this.Title = Translation.AnalyzerRecordPanelTitle; }

        /// <summary>
        /// Empty values and repeats are ignored. This setter and SetCurrentRecordFile call each
        /// other: setting xlsx changes the path to .xlsx, and SetCurrentRecordFile then assigns
        /// xlsx again. That second assignment stops at the equality check, which ends the cycle.
        /// </summary>
        public string FileFormat
        {
            get { return this.fileFormat; }
            set
            {
                if (string.IsNullOrEmpty(value) || this.fileFormat == value)
                    return;
                this.fileFormat = value;
                base.NotifyPropertyChanged(fileFormatEventArgs);
                if (value == "xlsx")
                {
                    // Queued on the UI dispatcher, so Duration switches to infinite only after
                    // this setter has returned.
                    UIDispatcherHelper.InvokeAsync(() => Duration = "infinite");
                }
                this.ChangeCurrentFileExtension(value);
                this.UpdateRecordDuration();
            }
        }

        public String SelectedFileName
        {
            get { return this.selectedFileName; }
            set
            {
                if (this.selectedFileName == value)
                    return;
                this.selectedFileName = value;
                base.NotifyPropertyChanged(selectedFileNameEventArgs);
            }
        }

        /// <summary>
        /// Gets the open record file command.
        /// </summary>
        public SimpleCommand<object, object> OpenRecordFileCommand { get { return this.openRecordFileCommand; } }

        private bool CanExecuteOpenRecordFileCommand { get { return true; } }

        private void ExecuteOpenRecordFileCommand()
        {
            try
            {
                if (RecordService.LastPathDialogFile != null && Directory.Exists(RecordService.LastPathDialogFile))
                    this.SaveFileService.InitialDirectory = RecordService.LastPathDialogFile;
                else
                {
                    this.SaveFileService.InitialDirectory = UserSettingService.GetDefaultSaveDirectory();
                }

                this.SaveFileService.FileName = DefaultRecordFileName;
                var filters = new Dictionary<string, string> { { "xml", "XML (*.xml)|*.xml" }, { "xlsx", "XLSX (*.xlsx)|*.xlsx" } };
                // Only xml and xlsx have a filter. Any other FileFormat makes the lookup throw,
                // and a null one fails at ToLower; either way the catch below logs the exception
                // and passes it to TreatException.
                this.SaveFileService.Filter = filters[this.FileFormat.ToLower()];
                this.SaveFileService.FilterIndex = 1;

                var mw = System.Windows.Application.Current != null ? System.Windows.Application.Current.MainWindow : null;
                // The wait cursor is reset both after the dialog returns and in the catch block,
                // so an exception does not leave it set.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                var result = this.SaveFileService.ShowDialog(mw);

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                // ShowDialog returns a nullable bool, and only an explicit true applies the chosen
                // path. Cancelling leaves the file and format unchanged.
                if (result.HasValue && result.Value)
                {
                    var newFile = this.SaveFileService.FileName;
                    this.SetCurrentRecordFile(newFile);
                    // By this point saveFile holds the path just chosen, so its directory becomes
                    // the dialog's starting folder next time and also the constructor's starting
                    // folder.
                    RecordService.LastPathDialogFile = Path.GetDirectoryName(saveFile);
                }
            }
            catch (Exception exception)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                Logger.Error((uint)ModuleTraceCode.ANALYZER, "OpenRecordFileCommand Error", null, exception);
                TreatException(exception);
            }
        }

        private static readonly PropertyChangedEventArgs userTimeSpanEventArgs = ObservableHelper.CreateArgs<RecordViewModel>(x => x.UserTimeSpan);
        private IntUpDownEditorViewModel userTimeSpan;
        public IntUpDownEditorViewModel UserTimeSpan
        {
            get
            {
                return this.userTimeSpan;
            }
            set
            {
                if (this.userTimeSpan != value)
                {
                    this.userTimeSpan = value;
                    base.NotifyPropertyChanged(userTimeSpanEventArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs currentUnitTimeEventArgs = ObservableHelper.CreateArgs<RecordViewModel>(x => x.CurrentUnitTime);
        private Times currentUnitTime;
        /// <summary>
        /// Raised with null event args after CurrentUnitTime changes, following its PropertyChanged
        /// notification.
        /// </summary>
        public event EventHandler CurrentUnitTimeOnValueChanged;

        public Times CurrentUnitTime
        {
            get
            {
                return this.currentUnitTime;
            }
            set
            {
                if (this.currentUnitTime != value)
                {
                    this.currentUnitTime = value;
                    base.NotifyPropertyChanged(currentUnitTimeEventArgs);
                    if (CurrentUnitTimeOnValueChanged != null)
                    {
                        CurrentUnitTimeOnValueChanged(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// In milliseconds the minimum is the cycle detection time; in other units it is 1. A value
        /// below the minimum is raised to it before TimestampThreshold is set. Example: with a
        /// cycle time of 10 and the period at 5 ms, the value becomes 10 and the threshold 10 ms.
        /// </summary>
        private void UpdateTimestampThreshold()
        {
            if (currentUnitTime == Times.Millisecond)
            {
                this.UserTimeSpan.MinValue = int.Parse(ParameterService.ReadParameter(ParameterId.CycleDetectionTime));
            }
            else
            {
                this.UserTimeSpan.MinValue = 1;
            }

            if (this.UserTimeSpan.Value < this.UserTimeSpan.MinValue)
            {
                this.UserTimeSpan.Value = this.UserTimeSpan.MinValue;
            }

            RecordService.TimestampThreshold = TimeSpanConv(userTimeSpan.Value, CurrentUnitTime);
        }

        private static readonly PropertyChangedEventArgs currentUnitRecordTimeEventArgs = ObservableHelper.CreateArgs<RecordViewModel>(x => x.CurrentUnitRecordTime);
        private Times currentUnitRecordTime;

        public Times CurrentUnitRecordTime
        {
            get
            {
                return this.currentUnitRecordTime;
            }
            set
            {
                if (this.currentUnitRecordTime != value)
                {
                    this.currentUnitRecordTime = value;
                    base.NotifyPropertyChanged(currentUnitRecordTimeEventArgs);
                    // RecordTimeSpan is re-announced as well, so anything bound to it re-reads the
                    // editor when the unit changes.
                    base.NotifyPropertyChanged(recordTimeSpanEventArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs durationEventArgs = ObservableHelper.CreateArgs<RecordViewModel>(x => x.Duration);
        private string duration;

        public string Duration
        {
            get { return this.duration; }
            set
            {
                // Empty values are ignored, so once set, Duration cannot be cleared back to empty.
                if (string.IsNullOrEmpty(value) || this.duration == value)
                    return;
                this.duration = value;
                base.NotifyPropertyChanged(durationEventArgs);
            }
        }

        private static readonly PropertyChangedEventArgs recordTimeSpanEventArgs = ObservableHelper.CreateArgs<RecordViewModel>(x => x.RecordTimeSpan);
        private IntUpDownEditorViewModel recordTimeSpan;

        public IntUpDownEditorViewModel RecordTimeSpan
        {
            get
            {
                return this.recordTimeSpan;
            }
            set
            {
                if (this.recordTimeSpan != value)
                {
                    this.recordTimeSpan = value;
                    base.NotifyPropertyChanged(recordTimeSpanEventArgs);
                }
            }
        }

        private static readonly PropertyChangedEventArgs saveFileEventArgs = ObservableHelper.CreateArgs<RecordViewModel>(x => x.SaveFile);
        private string saveFile;

        /// <summary>
        /// Gets or sets the record file path.
        /// </summary>
        public string SaveFile
        {
            get { return this.saveFile; }
            set
            {
                // An empty path is ignored here, but SetCurrentRecordFile still goes on to update
                // the display name and format.
                if (string.IsNullOrEmpty(value) || this.saveFile == value)
                    return;
                this.saveFile = value;
                base.NotifyPropertyChanged(saveFileEventArgs);
            }
        }

        private readonly SimpleCommand<object, object> okCommand;
        public SimpleCommand<object, object> OkCommand { get { return this.okCommand; } }

        private bool CanExecuteOkCommand
        {
            get
            {
                // OK is enabled only with a file, a duration and a format, both editors valid, and
                // this view model's own IsValid true.
                return
                    !string.IsNullOrEmpty(this.saveFile) &&
                    !string.IsNullOrEmpty(this.Duration) &&
                    !string.IsNullOrEmpty(this.FileFormat) &&
                    this.UserTimeSpan.IsValid &&
                    this.RecordTimeSpan.IsValid &&
                    this.IsValid;
            }
        }

        private void ExecuteOkCommand()
        {
            try
            {
                // The file is created first. The lookup below throws KeyNotFoundException for a
                // Duration other than its two keys, and the catch logs that and passes it to
                // TreatException.
                RecordService.CreateNewRecordFile(saveFile);

                var durations = new Dictionary<string, Action>
                {
                    { "infinite", () => RecordService.StartRecording() },
                    { "scheduled", () =>
                        {
                            // Scheduled mode starts recording now and asks the scheduler to end it
                            // after the record duration; for example, 5 with Minute ends it five
                            // minutes after DateTime.Now.
                            RecordService.StartRecording();
                            TaskScheduler.ScheduleAnalyzerEndRecord(
                                DateTime.Now + TimeSpanConv(recordTimeSpan.Value, CurrentUnitRecordTime).Value,
                                RecordService);
                        }
                    }
                };
                durations[Duration]();

                // The popup is closed once recording has started; the counters below are updated
                // afterwards, and only when SutConnect is non-null.
                RaiseCloseRequest(true);

                if (SutBrickService.SutConnect != null)
                {
                    // Compared in upper case, so the stored lower-case format matches; any other
                    // format increments no counter.
                    if (this.FileFormat.ToUpper()=="XML")
                    {
                        SutBrickService.SutConnect.IncreaseProductCounter(SutBrickService.GroupSelectorGeneral, SutBrickService.ProductRecordXmlFileCounter, 1); 
                    }
                    else if (this.FileFormat.ToUpper()== "XLSX")
                    {
                        SutBrickService.SutConnect.IncreaseProductCounter(SutBrickService.GroupSelectorGeneral, SutBrickService.ProductRecordXlsxFileCounter, 1);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error((uint)ModuleTraceCode.ANALYZER, "RecordView OkCommand Error", null, exception);
                TreatException(exception);
            }
        }

        private static readonly PropertyChangedEventArgs recordDurationEventArgs = ObservableHelper.CreateArgs<RecordViewModel>(x => x.RecordDuration);
        private string recordDuration;
        public string RecordDuration
        {
            get { return this.recordDuration; }
            set
            {
                if (this.recordDuration == value) return;
                this.recordDuration = value;
                base.NotifyPropertyChanged(recordDurationEventArgs);
            }
        }

        /// <summary>
        /// For xml this shows the infinite label. Any other format, including a null one during
        /// construction, shows the data limit count times the sampling value, followed by the unit
        /// in lower case. For instance, a limit of 1000 and 30 Millisecond gives "30000
        /// millisecond".
        /// </summary>
        private void UpdateRecordDuration()
        {
            if (FileFormat == "xml")
            {
                RecordDuration = Translation.AnalyzerRecordRegistrationInfiniteLbl;
                return;
            }

            var dataLimit = Convert.ToString(Config.XLSX_MeasureFileDataLimitCount * this.UserTimeSpan.Value);
            this.RecordDuration = $"{dataLimit} {CurrentUnitTime.ToString().ToLower()}";
        }

        /// <summary>
        /// TimeEnum lists every Times value for the sampling period. RecordTimeEnum leaves out
        /// Millisecond, so that unit cannot be chosen for the record duration.
        /// </summary>
        public List<Times> TimeEnum { get { return Enum.GetValues(typeof(Times)).Cast<Times>().ToList(); } }
        public List<Times> RecordTimeEnum
        {
            get
            {
                return Enum.GetValues(typeof(Times)).Cast<Times>().Where(x => x != Times.Millisecond).ToList();
            }
        }

        /// <summary>
        /// Maps a count and unit to a TimeSpan, returning null when unitTime matches none of the
        /// four cases. The TimeSpan constructors carry overflow into larger fields, so 90 Minute
        /// becomes 1 hour 30 minutes.
        /// </summary>
        private TimeSpan? TimeSpanConv(int userTimeSpan, Times unitTime)
        {
            TimeSpan? timeSpan = null;
            switch (unitTime)
            {
                case Times.Hour:
                    timeSpan = new TimeSpan(userTimeSpan, 0, 0);
                    break;
                case Times.Minute:
                    timeSpan = new TimeSpan(0, userTimeSpan, 0);
                    break;
                case Times.Second:
                    timeSpan = new TimeSpan(0, 0, userTimeSpan);
                    break;
                case Times.Millisecond:
                    timeSpan = new TimeSpan(0, 0, 0, 0, userTimeSpan);
                    break;
            }
            return timeSpan;
        }

        /// <summary>
        /// Example: a cycle detection time of 10 gives a default period of 30 ms. int.Parse throws
        /// if the parameter text is not an integer.
        /// </summary>
        private void SetDefaultUserTimeStime()
        {
            this.CurrentUnitTime = Times.Millisecond;
            var defaultSampling = 3 * int.Parse(ParameterService.ReadParameter(ParameterId.CycleDetectionTime));
            UserTimeSpan.Value = defaultSampling;
        }

        /// <summary>
        /// When the directory part exceeds 20 characters, the display name is shortened to the
        /// first 14 characters, an ellipsis, the 6 characters before the file name, and then the
        /// name. For C:\Data\Measurements\Project\record1.xml this gives
        /// C:\Data\Measur...oject\record1.xml. The format is then taken from the extension, without
        /// the dot and in lower case.
        /// </summary>
        private void SetCurrentRecordFile(string saveFile)
        {
            SaveFile = saveFile;
            var name = Path.GetFileName(saveFile);
            if (Path.GetDirectoryName(saveFile).Length > 20)
            {
                var saveTxt = saveFile.Substring(0, 14) + "..." + saveFile.Substring(saveFile.Length - name.Length - 6, 6) + name;
                SelectedFileName = saveTxt;
            }
            else
                SelectedFileName = saveFile;
            this.FileFormat = Path.GetExtension(saveFile).Replace(".", "").Trim().ToLower();
        }

        /// <summary>
        /// Does nothing while SaveFile is empty. Otherwise it swaps the extension and reapplies the
        /// whole path through SetCurrentRecordFile, which refreshes the display name.
        /// </summary>
        private void ChangeCurrentFileExtension(string extension)
        {
            if (!string.IsNullOrEmpty(SaveFile))
            {
                var newName = Path.ChangeExtension(SaveFile, extension);
                SetCurrentRecordFile(newName);
            }
        }
    }
}
