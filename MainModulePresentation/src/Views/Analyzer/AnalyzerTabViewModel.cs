/*
 * Drives the analyzer tab: it starts and stops a live measurement session with a connected sensor,
 * shows each incoming measure on two read-only graphs and can record the measures. The toggle
 * properties StartButtonIsChecked, RecordButtonIsChecked and MeasureButtonIsChecked run their
 * command methods from their setters, so assigning one of them starts or stops the matching
 * action. Code that only needs to resync the UI writes the backing field and raises the change
 * notification itself. Starting needs, in this order, a confirmed warning, a session connection,
 * the checks in CheckMeasureCanStart and a background parameter check, and only then does the
 * communication service begin measuring. Measure batches arrive through an event and are shown on
 * the UI dispatcher; while enableRecord is set, they are passed to the record service on a chain
 * of continuations guarded by addRecordLock.
 */
using Cinch;
using GongSolutions.Wpf.DragDrop;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using MainModulePresentation.ViewModel.Analyzer;
using MainModulePresentation.Views.Graph;
using MainModulePresentation.Views.Measure;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using Resource = JaldeMex.XXSoftware.Common.Resource;
using System;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Parameters;
using System.Diagnostics;

namespace MainModulePresentation.Views.Analyzer
{
    [CLSCompliant(false)]
    public class AnalyzerTabViewModel : TabViewModelBase
    {
        #region private & protected variable

        /// <summary>
        /// Value to suppress adding record on last measure.
        /// </summary>
        bool enableRecord = false, measureHasLaunchedAnalyzer = false, closeAction = false, cableException=false;

        /// <summary>
        /// Object used to ensure thread safe operations on adding record. 
        /// </summary>
        private object addRecordLock = new object();

        /// <summary>
        /// Last queued task adding records, so batches are added in arrival order.
        /// </summary>
        private Task recordTask = Task.CompletedTask;

        #endregion
        #region protected property

        protected ICommunicationService CommunicationService { get; set; }
        protected IParameterService ParameterService { get; set; }
        protected IAnalyzerRecordService RecordService { get; set; }
        protected IUserSettingService UserSettingService { get; set; }
        protected IComSessionService ComSessionService { get; set; }
        protected IPopupService PopupService { get; set; }
        protected ISaveFileService SaveFileService { get; set; }
        protected ITaskScheduler TaskScheduler { get; set; }
        protected IConfigurationProvider Config { get; set; }
        /// <summary>
        /// Replaced by a new instance each time the record popup opens; StopMeasureProcess closes
        /// whichever instance is current.
        /// </summary>
        protected RecordViewModel recordViewModel { get; set; }
        /// <summary>
        /// Created once in the constructor and reused. The measure handler writes the distance into
        /// it, and the measure popup shows this same instance.
        /// </summary>
        protected MeasureViewModel measureViewModel { get; set; }
        /// <summary>
        /// Shown only while a scheduled recording runs; it is hidden when the scheduler reports
        /// that the record ended, when analysis stops, or when the session closes.
        /// </summary>
        public EndPanelViewModel EndPanelVM { get; private set; }
        protected ISutBrickService SutBrickService { get; set; }
        #endregion

        /// <summary>
        /// Times one analysis session. It is reset and started when a start succeeds and stopped in
        /// StopMeasureProcess, where its elapsed time feeds the product statistics.
        /// </summary>
        System.Diagnostics.Stopwatch _stopEchoWatch = new System.Diagnostics.Stopwatch();
        
        /// <summary>
        /// Default construtor.
        /// </summary>
        /// <param name="msgBoxService">Message box service.</param>
        /// <param name="projectService">Project service.</param>
        /// <param name="communicationService">communication service.</param>
        /// <param name="paramService">Parameter service.</param>
        /// <param name="userSettingService">User setting service.</param>
        /// <param name="recordService">Record service.</param>
        [ImportingConstructor]
        public AnalyzerTabViewModel(
            IMessageBoxService msgBoxService,
            IProjectService projectService,
            ICommunicationService communicationService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IAnalyzerRecordService recordService,
            IPopupService popupService,
            IComSessionService comSessionService,
            IViewModelResolver viewModelResolver,
            ISaveFileService saveFileService,
            ITaskScheduler scheduler,
            IUIVisualizerService visulizerService,
            IParametersService TSFparametersService,
            IConfigurationProvider config,
            ILogService logService,
            ISutBrickService sutBrickService)
            : base(msgBoxService, projectService, communicationService, logService)
        {
            // Stores the services that later steps use. The base class receives the message box,
            // project, communication and log services.
            this.RecordService = recordService;
            this.ParameterService = paramService;
            this.UserSettingService = userSettingService;
            this.CommunicationService = communicationService;
            this.ComSessionService = comSessionService;
            this.PopupService = popupService;
            this.SaveFileService = saveFileService;
            this.TaskScheduler = scheduler;
            this.Config = config;
            this.SutBrickService = sutBrickService;
            // Built before any event is wired, because the measure-data handler writes
            // MeasuredDistance into it.
            measureViewModel = new MeasureViewModel(msgBoxService, paramService, projectService, logService);
            // Both communication handlers post their work to the UI dispatcher, because they
            // change bound properties and may show messages.
            communicationService.MeasureDataAvailable += OnCommunicationServiceAnalyzerDataAvailable;
            communicationService.MeasureError += OnCommunicationServiceMeasureError;
            Graph = new GraphViewModel(msgBoxService, paramService, projectService, userSettingService, viewModelResolver, TSFparametersService, logService);
            PowerGraph = new GraphViewModel(msgBoxService, paramService, projectService, userSettingService, viewModelResolver, TSFparametersService, logService);
            // Both graphs display sensor data only; the user cannot edit thresholds from this tab.
            Graph.IsReadOnly = true;
            PowerGraph.IsReadOnly = true;
            EndPanelVM = new EndPanelViewModel(MessageBoxService, scheduler, logService);
            EndPanelVM.IsEndPanelVisible = false;
            // A record limit or a failed save unchecks the record toggle, which stops recording
            // through ExecuteRecordCommand(false), and then reports the error.
            RecordService.LimitReached += OnRecordServiceLimitReached;
            RecordService.SaveFailed += OnRecordServiceSaveFailed;
            TaskScheduler.OnAnalyzerRecordStateChanged += this.OnTaskSchedulerAnalyzerRecordStateChanged;
            this.HelpPage = "5_analyzer_mode";
            // Each command gets only a can-execute predicate, with null as the second argument.
            // The start and record actions run from the StartButtonIsChecked and
            // RecordButtonIsChecked setters instead.
            startProcessCommand = new SimpleCommand<object, object>(x => CanExecuteStartProcessCommand,null);
            recordCommand = new SimpleCommand<object, bool>(x => CanExecuteRecordCommand,null);
            paramService.ParameterChanged += (sender, eventArg) =>
                {
                    // Only a DetectionGain change refreshes the displayed gain; this handler
                    // ignores every other parameter change.
                    if (eventArg.Parameter.Address == ParameterId.DetectionGain)
                    {
                        this.GainValue = paramService.ReadParameter(ParameterId.DetectionGain);
                    }
                };
            // Keeps the main graph's help toggle in step with the user setting; PowerGraph is not
            // updated here.
            userSettingService.GraphHelpChanged += (sender, eventArg) => { this.Graph.GraphHelpIsChecked = eventArg.Value; };
            TSFparametersService.ParameterValueChanged += (object sender, ParameterValueChangedEventArgs e) =>
            {
                // if we change unit of measure and its not during analyse then just re-setting the distance (so the gap is not updated during analyse, waiting the training end of new memory acq)
                if (e.ParameterName == userSettingService.DistanceUnitParameterName && !AnalyzeInProgress)
                {
                    // Queued at Loaded priority, so it runs after higher-priority dispatcher work.
                    // The call hides the markers and refreshes the power-graph limits from the
                    // current parameters.
                    UIDispatcherHelper.InvokeAsync(() =>
                    {
                        SetGraphObjectVisibility(false, true);
                    }, System.Windows.Threading.DispatcherPriority.Loaded);
                }
            };
        }
        /// <summary>
        /// Runs when the task scheduler reports that an analyzer record has ended. Any error is
        /// reported first; then recording is switched off and the record toggle is reset without
        /// running ExecuteRecordCommand again.
        /// </summary>
        private void OnTaskSchedulerAnalyzerRecordStateChanged(object sender, ScheduledAnalyserRecordEndedArgs e)
        {
            if (e.HasError)
            {
                this.TreatException(e.Error);
            }

            // Cleared under the lock, so a continuation that has not yet entered its locked
            // section finds enableRecord false and drops its batch.
            lock (addRecordLock)
            {
                // The record end in the task.
                enableRecord = false;
            }

            // update IHM
            UIDispatcherHelper.Invoke(() =>
            {
                EndPanelVM.IsEndPanelVisible = false;
                // Writes the backing field rather than RecordButtonIsChecked, because the setter
                // would call ExecuteRecordCommand(false) and stop the record service and the
                // scheduler a second time.
                this.recordChecked = false;
                NotifyPropertyChanged(recordCheckedEventArgs);
            });
        }

        /// <summary>
        /// Show or hide the ground limits of the graph.
        /// </summary>
        /// <param name="shown">The visibility.</param>
        [MediatorMessageSink("SHOW_GROUND_LIMITS")]
        public void ShowGroundLimits(bool shown)
        {
            // Only the main graph's limits change here. PowerGraph's ForegroundLimit is set in
            // SetGraphObjectVisibility from the UseFartherEchoes parameter.
            this.Graph.BackgroundLimit.IsVisible = shown;
            this.Graph.ForegroundLimit.IsVisible = shown;
        }

        #region communication events

        /// <summary>
        /// Reception of a measure error.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments of the event.</param>
        void OnCommunicationServiceMeasureError(object sender, ExceptionEventArgs e)
        {
            // Stopping comes before the error report, so the session is already down when the
            // message appears. StopMeasureProcess does nothing if no analysis is running.
            UIDispatcherHelper.InvokeAsync(() =>
            {
                StopMeasureProcess();
                TreatException(e.Error);
            });
        }
        /// <summary>
        /// A new analyzer data imported.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments of the event.</param>
        void OnCommunicationServiceAnalyzerDataAvailable(object sender, EventArgs e)
        {
            // Posted at Render priority. Everything inside runs on the UI thread, including the
            // reassignment of recordTask, so that field is never written from two threads at once.
            UIDispatcherHelper.InvokeAsync(() =>
            {
                // A batch can hold several measures. Only the last one drives the display; the
                // whole batch is recorded further down.
                IEnumerable<MeasureData> measures = this.CommunicationService.GetLastMeasure();
                MeasureData last = measures.LastOrDefault();
                // An empty batch yields null here, and the distance then shows NoMeasure.
                if (last != null)
                {
                    measureViewModel.MeasuredDistance = ConvertMeasuredDistance(last);
                    // Both graphs receive the same echo positions. An echo value of 0, or a
                    // measure that arrives after analysis stopped, hides that marker (see
                    // AssignEchoValue).
                    AssignEchoValue(this.Graph.Echo1, last.Echo1);
                    AssignEchoValue(this.Graph.Echo2, last.Echo2);
                    AssignEchoValue(this.Graph.Echo3, last.Echo3);
                    AssignEchoValue(this.Graph.Echo4, last.Echo4);
                    AssignEchoValue(this.Graph.Echo5, last.Echo5);
                    AssignEchoValue(PowerGraph.Echo1, last.Echo1);
                    AssignEchoValue(PowerGraph.Echo2, last.Echo2);
                    AssignEchoValue(PowerGraph.Echo3, last.Echo3);
                    AssignEchoValue(PowerGraph.Echo4, last.Echo4);
                    AssignEchoValue(PowerGraph.Echo5, last.Echo5);
                    // Sensors without echo levels get a fixed power of 90, so the power graph
                    // still places its markers. Echoes 4 and 5 are set only when the sensor
                    // reports five echoes; for example, with NbEcho 3 only Echo1 to Echo3 are set,
                    // and Echo4 and Echo5 keep their previous power.
                    if (!ProjectService.CurrentProject.CurrentSensor.IsEchoLevel)
                    {
                        PowerGraph.Echo1.Power = 90d;
                        PowerGraph.Echo2.Power = 90d;
                        PowerGraph.Echo3.Power = 90d;
                        if (ProjectService.CurrentProject.CurrentSensor.NbEcho == 5)
                        {
                            PowerGraph.Echo4.Power = 90d;
                            PowerGraph.Echo5.Power = 90d;
                        }
                    }
                    else
                    {
                        // Graph.EchoXX.Power = power of auto detection
                        PowerGraph.Echo1.Power = last.Echo1Level;
                        PowerGraph.Echo2.Power = last.Echo2Level;
                        PowerGraph.Echo3.Power = last.Echo3Level;
                        if (ProjectService.CurrentProject.CurrentSensor.NbEcho == 5)
                        {
                            PowerGraph.Echo4.Power = last.Echo4Level;
                            PowerGraph.Echo5.Power = last.Echo5Level;
                        }
                    }

                    //led yellow of sensor = state ouput
                    Mediator.Instance.NotifyColleagues<int>("SET_YELLOW_LED", last.OutputState1);
                    // The second output's LED is notified only for dual-output sensors, and only
                    // when the measure carries a second output state; a null state sends no
                    // notification.
                    if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                    {
                        if (last.OutputState2 != null)
                        {
                            Mediator.Instance.NotifyColleagues<int>("SET_YELLOW_LED_OUTPUT_2", (int)last.OutputState2);
                        }
                    }
                    //led green of sensor = if echo found
                    Mediator.Instance.NotifyColleagues<int>("SET_GREEN_LED", last.Echo1);
                    // Sends a gauge value only when the first output is analog; for any other
                    // output kind nothing is sent.
                    ConvertFromOutputState(last, ProjectService.CurrentProject.CurrentSensor.Outputs[0]);
                }
                else
                {
                    measureViewModel.MeasuredDistance = measureViewModel.NoMeasure;
                }
                
                // Work is queued only for a non-empty batch while enableRecord is set. The check
                // here just avoids creating a continuation; the repeated check under the lock is
                // the one that decides.
                if (measures.Any())
                {
                    if (enableRecord)
                    {
                        // The UI culture is captured on the UI thread and applied in the
                        // continuation, which runs on a pool thread with its own culture. This way
                        // culture-dependent work in the record service sees the application's UI
                        // culture.
                        var currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture; 
                        // Each batch chains onto the previous continuation, so batches are added
                        // one at a time and in arrival order, even when events come faster than
                        // the record service stores them. ContinueWith runs whatever the outcome
                        // of the previous task, so an exception in one continuation does not block
                        // the later ones.
                        recordTask = recordTask.ContinueWith(previous =>
                        {
                            System.Threading.Thread.CurrentThread.CurrentUICulture = currentCulture; // for task we need to pass the culture
                            lock (addRecordLock)
                            {
                                // One last check under lock.
                                if (enableRecord)
                                {
                                    // The whole batch is added, not only the last measure shown on
                                    // the graphs.
                                    measures.ToList().ForEach(x => RecordService.AddData(x));
                                }
                            }
                        }); // Adding the record in another thread.
                    }
                }
            }
            , System.Windows.Threading.DispatcherPriority.Render);
        }


        /// <summary>
        /// Update the measured distance.
        /// </summary>
        /// <param name="last">Last measure.</param>
        string ConvertMeasuredDistance(MeasureData last)
        {
            // An Echo1 of 0 means no echo was detected. Any other value is treated as a time of
            // flight, and the parameter service converts its text to a distance string; for
            // example, Echo1 0 returns NoMeasure without calling the converter.
            if (last.Echo1 != 0) // if measure exists
            {
                return ParameterService.ConvertFromTimeOfFlight(last.Echo1.ToString());
            }
            else
                return measureViewModel.NoMeasure;
        }
        /// <summary>
        /// Convert the sensor state by depending on ouput type.
        /// </summary>
        /// <param name="currentMeasure">Current measure.</param>
        /// <param name="outputSignalType">Output signal type.</param>
        private void ConvertFromOutputState(MeasureData currentMeasure, OutputSignalType outputSignalType)
        {
            // Acts only when the first output is analog. The gauge value is derived from
            // OutputState1 according to the given signal type.
            if (ProjectService.CurrentProject.CurrentSensor.Outputs[0] is AnalogOutput)
            {
                
                Mediator.Instance.NotifyColleagues<double>("SET_ANALOG_GAUGE_VALUE", currentMeasure.GetOutputStateValue(outputSignalType, currentMeasure.OutputState1));
            }
        }


        /// <summary>
        /// Set value in graph
        /// </summary>
        /// <param name="lastValue">The last value to set in echo.</param>
        void AssignEchoValue(EchoViewModel currentEcho, int lastValue)
        {
            // A marker is shown only while analysis runs. A measure event still queued after
            // StopMeasureProcess therefore hides the markers instead of showing a stale position.
            if (lastValue != 0 && this.AnalyzeInProgress)
            {
                currentEcho.IsVisible = true;
                currentEcho.PositionLabel = ParameterService.ConvertFromTimeOfFlight(lastValue.ToString());
            }
            else
            {
                currentEcho.IsVisible = false;
            }
        }

        /// <summary>
        /// /// Reception of a CommunicationService CurrentState Change.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Arguments of the event.</param>
        protected override void OnCommunicationStateChanged(object sender, CommunicationStateArgs e)
        {
            // If the state drops to None during analysis, the session is stopped.
            // StopMeasureProcess is posted to the UI dispatcher because it updates bound
            // properties and closes popups.
            if (this.AnalyzeInProgress && e.Value == CommunicationState.None)
            {
                // In case of communicationservice disconnection, stop the measure process.
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    StopMeasureProcess();
                });
            }
            else if (!this.AnalyzeInProgress && ProjectService.HasCurrentSensor)
            {
                // Disable the analyzer view if the software is not connected to the sensor.
                this.IsEnabled = e.Value == CommunicationState.None;
            }
            // Record button is display only if the software is not connected.
            this.PanelRecordMeasureIsVisible = CommunicationService.CurrentState != CommunicationState.None;
            // This line can only hide the end panel: the panel stays visible only if it already
            // was and a session is still open.
            this.EndPanelVM.IsEndPanelVisible = this.EndPanelVM.IsEndPanelVisible && CommunicationService.CurrentState != CommunicationState.None;
        }
        #endregion
        #region analyze property

        /// <summary>
        /// Starts analysis for the measure view when none is running. The chained assignment runs
        /// the StartButtonIsChecked setter first, which clears measureHasLaunchedAnalyzer and runs
        /// ExecuteStartProcessCommand; only after that is measureHasLaunchedAnalyzer set to true.
        /// The return value reflects only the synchronous outcome: a declined warning or a failed
        /// connection resets the toggle and returns false, but the background parameter check has
        /// not finished yet.
        /// </summary>
        public bool AttachToMeasureView()
        {
            if (!AnalyzeInProgress)
            {
                measureHasLaunchedAnalyzer = StartButtonIsChecked = true;
            }

            return StartButtonIsChecked;
        }

        /// <summary>
        /// Stop the measure process.
        /// </summary>
        public void StopMeasureProcess()
        {
            // The guard means a second stop request, such as a measure error arriving after the
            // user stopped, does nothing.
            if (AnalyzeInProgress)
            {
                // Cleared first, so the toggle changes below and any measure event still queued
                // see analysis as stopped.
                this.AnalyzeInProgress = false;
                CommunicationService.StopMeasuring();
                ComSessionService.Disconnect();
                SetGraphObjectVisibility(false, true);

                // These setters run their commands. Unchecking record stops the record service and
                // the scheduled end of record; unchecking measure closes the measure popup.
                this.RecordButtonIsChecked = false;
                this.MeasureButtonIsChecked = false;
                // The backing field is written so that ExecuteStartProcessCommand is not entered
                // again from inside the stop.
                this.startButtonIsChecked = false;
                NotifyPropertyChanged(startButtonIsCheckedEventArgs);
                // close pop up and reset model to initial state
                if(recordViewModel != null)
                {
                    recordViewModel.RaiseCloseRequest(false);
                }
                if (measureViewModel != null)
                {
                    measureViewModel.RaiseCloseRequest(false);
                }
                
                LogService.ResetCurrent();// reset initial entry message to "no information"

                // Elapsed time is passed to the statistics update in seconds; for example, 90500
                // ms becomes 90.5.
                _stopEchoWatch.Stop();
                // The statistics update is skipped when SutConnect is null.
                if (SutBrickService.SutConnect != null)
                {
                    SutBrickService.SutConnect.UpdateProductMinMaxAvgValue(SutBrickService.GroupSelectorGeneral, SutBrickService.ProductAnalyseEchoMinMaxAvg, (_stopEchoWatch.ElapsedMilliseconds/1000.0));
                }
            }
        }

        #endregion
        #region analyze

        public SimpleCommand<object, object> StartProcessCommand
        {
            get
            {
                return startProcessCommand;
            }
        }
        /// <summary>
        /// get the able to execute method of the Start Analyzer command.
        /// </summary>
        bool CanExecuteStartProcessCommand
        {
            get
            {
                // While the start toggle is checked, the command is available only during
                // analysis, so the user can stop. While it is unchecked, the command is available
                // only when no session is open; for example, an unchecked toggle with a connected
                // session gives false.
                return StartButtonIsChecked ? AnalyzeInProgress : CommunicationService.CurrentState == CommunicationState.None;
            }
        }

        /// <summary>
        /// Execute the Start Analyzer command.
        /// </summary>
        void ExecuteStartProcessCommand()
        {
            // Called from the StartButtonIsChecked setter after the field has changed, so
            // StartButtonIsChecked holds the requested state. Each failure path sets
            // StartButtonIsChecked back to false, which re-enters this method through the setter
            // and runs the unchecked branch. When AnalyzeInProgress is false, that branch only
            // resets the record and measure toggles, hides the graph markers and activates the
            // main window.
            try
            {
                if (StartButtonIsChecked)
                {
                    // The user must confirm the warning before any sensor session is opened.
                    if (MessageBoxHelper.ShowAnalyzerWarningPopup(MessageBoxService))
                    {
                        if (ComSessionService.TryConnect(true))
                        {
                            // CheckMeasureCanStart disconnects and shows its own message when it
                            // fails, and an exception from it reaches the outer catch.
                            if (CheckMeasureCanStart())
                            {
                                LogService.InsertLog(() => Resource.Translation.MainWindowStatusBarMemoryCheckInProgressLbl);
                                // The parameter comparison runs on a background thread. Its bool
                                // result goes to the second delegate, which performs either the
                                // start or the rollback.
                                new BackgroundTaskManager<object, bool>(arg =>
                                {
                                    try
                                    {
                                        // Reset before each check and set when the check throws.
                                        // Those errors are already reported in the catch blocks
                                        // below, so the completion callback must not add the
                                        // generic memory-check error.
                                        cableException = false;
                                        return ProjectService.CheckRemoteAndCurrentParameters();
                                    }
                                    catch (BusinessLogicException exept)
                                    {
                                        cableException = true;
                                        ComSessionService.Disconnect();
                                        Logger.Error(2u, "Sensor is in fault mode", exception: exept);
                                        TreatException(exept);
                                    }
                                    catch(System.Exception exept)
                                    {
                                        cableException = true;
                                        Logger.Error(2u, "StartProcessCommand EEPROM check Error", exception: exept);
                                        TreatException(exept);
                                    }
                                    // Any exception ends in false, so the completion callback
                                    // always rolls back after a thrown check.
                                    return false;

                                },
                                    check =>
                                    {
                                        try
                                        {
                                            if (!check)
                                            {
                                                // AnalyzeInProgress is cleared before
                                                // StartButtonIsChecked, so the re-entered unchecked
                                                // branch neither asks for confirmation nor stops a
                                                // session.
                                                this.AnalyzeInProgress = false;
                                                StartButtonIsChecked = false;
                                                this.RaiseCloseRequest(false);
                                                ComSessionService.Disconnect();
                                                // A plain mismatch, with nothing thrown, is reported
                                                // here as the memory-check failure.
                                                if (!cableException)
                                                {
                                                    BusinessLogicException error = new BusinessLogicException(Resource.Translation.MeasureMemoryCheckFailedErrorMessage);
                                                    Logger.Error(2u, "Analyseur start check <> Exception", exception: error);
                                                    TreatException(error);
                                                }
                                            }
                                            else
                                            {
                                                //start monitoring time to calculate average echo
                                                _stopEchoWatch.Reset();
                                                // The stopwatch starts only after a successful
                                                // check, so the duration reported by
                                                // StopMeasureProcess covers only this analysis.
                                                _stopEchoWatch.Start();
                                                // Threshold and echo markers are made visible, and
                                                // the power-graph limits refreshed, before measuring
                                                // begins.
                                                SetGraphObjectVisibility(true, true);
                                                this.CommunicationService.StartMeasuring(ProjectService, ParameterService);
                                                // Set only after StartMeasuring. If StartMeasuring
                                                // throws, AnalyzeInProgress stays false, and the
                                                // catch rolls back the toggle without a stop
                                                // confirmation.
                                                AnalyzeInProgress = true;
                                                this.IsEnabled = true;
                                                LogService.InsertLog(() => Resource.Translation.MainWindowStatusBarAnalyzerInProgressLbl);
                                                // Makes WPF query CanExecute again, so
                                                // StartProcessCommand and RecordCommand reflect the
                                                // new AnalyzeInProgress value.
                                                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                                            }
                                        }
                                        catch (System.Exception exept)
                                        {
                                            Logger.Error(2u, "StartProcessCommand After EEPROM check Error", exception: exept);
                                            TreatException(exept);
                                            CommunicationService.StopMeasuring();
                                            ComSessionService.Disconnect();
                                            StartButtonIsChecked = false;
                                        }
                                    }).RunBackgroundTask();
                            }
                            else
                            {
                                // CheckMeasureCanStart has already disconnected and shown the
                                // reason; only the toggle reset and the close request remain.
                                StartButtonIsChecked = false;
                                this.RaiseCloseRequest(false);
                                return;
                            }
                        }
                        else
                        {
                            StartButtonIsChecked = false;
                            this.RaiseCloseRequest(false);
                        }
                    }
                    else
                    {
                        StartButtonIsChecked = false;
                        this.RaiseCloseRequest(false);
                    }
                }
                else
                {
                    // Stopping runs synchronously on the UI thread, because it can show the
                    // confirmation popup and changes bound properties.
                    UIDispatcherHelper.Invoke(() =>
                    {
                        if (AnalyzeInProgress)
                        {
                            // While the application is closing, the session is stopped without
                            // confirmation and without StopMeasureProcess. Popups, the log reset
                            // and the statistics update are therefore skipped, and the early
                            // return also skips resetting the other toggles.
                            if (closeAction)
                            {
                                this.AnalyzeInProgress = false;
                                this.CommunicationService.StopMeasuring();
                                this.ComSessionService.Disconnect();
                                return;
                            }
                            else
                            {
                                if (MessageBoxHelper.ShowAnalyzerWarningPopup(MessageBoxService))
                                {
                                    this.StopMeasureProcess();
                                }
                                else
                                {
                                    // Declining puts the checked state back through the backing
                                    // field, so the setter does not run this method again; the
                                    // notification updates the toggle in the UI.
                                    startButtonIsChecked = true;
                                    NotifyPropertyChanged(startButtonIsCheckedEventArgs);
                                    return;
                                }
                            }
                        }
                        // Reached after a confirmed stop, or when no analysis was running, as in a
                        // rollback from a failed start.
                        this.RecordButtonIsChecked = false;
                        this.MeasureButtonIsChecked = false;
                        SetGraphObjectVisibility(false, true);
                    });
                    MainWindowHelper.ActivateMainWindow();
                }
            }
            catch (Exception e)
            {
                // Any exception rolls the session back. Assigning StartButtonIsChecked false
                // re-enters this method in its unchecked branch before the error is shown.
                Logger.Error(2u, "StartProcessCommand Error", exception: e);
                CommunicationService.StopMeasuring();
                ComSessionService.Disconnect();
                StartButtonIsChecked = false;
                TreatException(e);

            }
        }


        /// <summary>
        /// check if measure can start.
        /// </summary>
        bool CheckMeasureCanStart()
        {
            // The conditions run in list order and stop at the first false, so no later check runs
            // after a failure. The first check makes sure the reference is non-empty before it is
            // compared. Each failing condition disconnects, logs and shows its own message.
            bool isOK = true;
        
            // Read once, and the same reference is shared by all three conditions.
            var currentConnectedSensor = CommunicationService.GetReferenceSensor();
            var conditionsToSatisfy = new List<Func<bool>>();
            
            conditionsToSatisfy.Add(() =>
            {
                if (string.IsNullOrEmpty(currentConnectedSensor))
                {
                    ComSessionService.Disconnect();
                    LogService.InsertLog(() => Resource.Translation.MainWindowCommunicationNoSensorConnected, LogType.Error);
                    this.MessageBoxService.ShowError(Resource.Translation.MainWindowCommunicationNoSensorConnected);
                    return false;
                }

                return true;
            });
            conditionsToSatisfy.Add(()=>
                {
                    // An exception from this call is not caught here; it leaves
                    // CheckMeasureCanStart and is handled by the catch in
                    // ExecuteStartProcessCommand.
                    ProjectService.CheckCommunicationReady(currentConnectedSensor);  // may throw an exception
                    // For example, connected reference A and project sensor reference B fail with
                    // a message naming both, followed by a second line of guidance.
                    if (currentConnectedSensor != ProjectService.CurrentProject.CurrentSensor.Reference)
                    {
                        ComSessionService.Disconnect();
                        string errorMsg = string.Format(Resource.Translation.MainWindowCommunicationReferenceNotMatchPart1, currentConnectedSensor, ProjectService.CurrentProject.CurrentSensor.Reference);
                        LogService.InsertLog(() => errorMsg, LogType.Error);
                        errorMsg += Environment.NewLine + Resource.Translation.MainWindowCommunicationReferenceNotMatchPart2;
                        this.MessageBoxService.ShowError(errorMsg);
                        return false;
                    }
                    return true;
                });

            conditionsToSatisfy.Add(() =>
                {
                    // Applies only to sensors that have a multiplexer address parameter, and any
                    // value other than "1" blocks the start. Sensors without the parameter pass
                    // this check.
                    if (ParameterService.ParameterExists(ParameterId.MultiplexerSensorAddress) &&
                        ParameterService.ReadParameter(ParameterId.MultiplexerSensorAddress) != "1")
                    {
                        ComSessionService.Disconnect();   
                        LogService.InsertLog(() => Resource.Translation.AnalyzerBadMultiplexerAddressErrorMessage, LogType.Error);
                        this.MessageBoxService.ShowError(Resource.Translation.AnalyzerBadMultiplexerAddressErrorMessage);
                        return false;
                    }
                    return true;
                });

            foreach (Func<bool> condition in conditionsToSatisfy)
            {
                // Once isOK is false the loop breaks, so the remaining conditions never disconnect
                // or show a second message.
                isOK &= condition();
                if (!isOK)
                    break;
            }
            return isOK;
        }


        /// <summary>
        /// Acts only while analysis runs. Unchecking the toggles with closeAction set stops the
        /// session through the unchecked branch without confirmation. The loop then pumps
        /// dispatcher events until the state reaches None or 10000 iterations have passed, so the
        /// disconnection can finish before the window closes. Closing is cancelled if analysis is
        /// still in progress or if any step throws.
        /// </summary>
        protected override void OnApplicationClosing(System.ComponentModel.CancelEventArgs closingArg)
        {
            if (this.AnalyzeInProgress)
            {
                try
                {
                    closeAction = true;
                    // Unchecking record first stops the record service before the session is cut.
                    this.RecordButtonIsChecked = false;
                    this.MeasureButtonIsChecked = false;
                    this.StartButtonIsChecked = false;

                    // AnalyzeInProgress is false here once the stop branch has run; only then is
                    // there a disconnection worth waiting for.
                    if (!AnalyzeInProgress)
                    {
                        for (int i = 0; i < 10000 && CommunicationService.CurrentState != CommunicationState.None; ++i)
                        {
                            UIDispatcherHelper.DoEvents();
                        }
                    }
                    closingArg.Cancel = AnalyzeInProgress;
                }
                catch (Exception e)
                {
                    Logger.Error(2u, "AnalyzerTabViewModel on application closing Error", exception:e);
                    TreatException(e);
                    closingArg.Cancel = true;
                }
            }
        }

        #endregion

        #region record

        SimpleCommand<object, bool> recordCommand;
        public SimpleCommand<object, bool> RecordCommand
        {
            get
            {
                return recordCommand;
            }
        }
        /// <summary>
        /// Get whether the record command can execute.
        /// </summary>
        bool CanExecuteRecordCommand
        {
            get
            {
                // Available during analysis, or while a record is checked so that it can still be
                // unchecked after analysis ends, and only when the view model reports no
                // validation error.
                return (AnalyzeInProgress || recordChecked) && String.IsNullOrEmpty(this.Error);
            }
        }

        /// <summary>
        /// Execute the record command.
        /// </summary>
        void ExecuteRecordCommand(bool isChecked)
        {
            // Called from the RecordButtonIsChecked setter with the new value of the toggle.
            try
            {
                if(isChecked)
                {
                    // A new RecordViewModel is built for each record start, so no state from a
                    // previous popup is reused.
                    this.recordViewModel = new RecordViewModel(MessageBoxService, RecordService, ParameterService, ProjectService, SaveFileService, UserSettingService, TaskScheduler, Config, LogService, SutBrickService);
                    PopupService.ShowPopup<RecordViewModel>(typeof(RecordView), recordViewModel, (object sender, UICompletedEventArgs arg) =>
                    {
                        bool valToApply = false;
                        // A popup closed without a result counts as a cancel.
                        if(arg.Result.HasValue)
                        {
                            valToApply = arg.Result.Value;
                        }

                        UIDispatcherHelper.Invoke(() =>
                        {
                            // When the result is false, this setter unchecks the toggle and runs
                            // ExecuteRecordCommand(false) before enableRecord is assigned, which
                            // stops the record service and the scheduler. When the result is true,
                            // the toggle is already checked, so only enableRecord changes and
                            // incoming batches start to flow.
                            this.RecordButtonIsChecked = valToApply;
                            this.enableRecord = valToApply;
                            if (valToApply == true)
                            {
                                LogService.InsertLog(() => Resource.Translation.RecordStartInformationMessage);
                                // The end panel is shown only for a scheduled duration; the
                                // record-ended handler hides it again.
                                this.EndPanelVM.IsEndPanelVisible = this.recordViewModel.Duration == "scheduled";
                            }
                        });
                        
                    }, true);
                }
                else
                {
                    // Stopping under addRecordLock means a continuation either finishes adding its
                    // batch before StopRecording, or sees enableRecord false and adds nothing.
                    lock (addRecordLock)
                    {
                        // The stop message is logged only when a record was actually active, not
                        // when a cancelled popup unchecks the toggle.
                        if (enableRecord)
                        {
                            LogService.InsertLog(() => Resource.Translation.RecordStopInformationMessage);
                        }

                        this.enableRecord = false;
                        this.RecordService.StopRecording();
                        this.TaskScheduler.StopScheduledAnalyzerEndRecord();
                    }
                }
            }
            catch(Exception e)
            {
                Logger.Error(2u, "RecordCommand Error", exception: e);
                TreatException(e);
                // The backing field is reset directly, so the setter does not run
                // ExecuteRecordCommand again from inside its own error handler.
                this.recordChecked = false;
                NotifyPropertyChanged(recordCheckedEventArgs);
                this.enableRecord = false;
            }
        }

        void OnRecordServiceLimitReached(object sender, LimitReachEventArgs ex)
        {
            // Unchecking the toggle stops recording through ExecuteRecordCommand(false) before the
            // limit error is shown.
            this.RecordButtonIsChecked = false;
            this.TreatException(ex.exception);
        }

        void OnRecordServiceSaveFailed(object sender, SavedFailedEventArgs ex)
        {
            if (this.RecordButtonIsChecked)
            {
                this.RecordButtonIsChecked = false;
            }

            this.TreatException(ex.exception);
        }
        #endregion
        #region Measure
        /// <summary>
        /// Monitor the State of the IHM analyzer mode.
        /// </summary>
        /// <param name="isChecked">The value of the Measure togglebutton.</param>
        void ExecuteMeasureButtonCommand(bool isChecked)
        {
            try
            {
                // The same measureViewModel instance is shown each time, so the distance updated
                // by the measure handler appears in the popup. Closing the popup unchecks the
                // toggle, and unchecking the toggle raises a close request.
                if (isChecked)
                {
                    PopupService.ShowPopup<MeasureViewModel>(typeof(MeasureView), measureViewModel, (object sender, UICompletedEventArgs arg) =>
                    {
                        UIDispatcherHelper.Invoke(() =>
                        {
                            this.MeasureButtonIsChecked = false;
                        });
                    },false);

                }
                else
                {
                    measureViewModel.RaiseCloseRequest(false);
                }
            }
            catch (Exception e)
            {
                Logger.Error(2u, "MeasureButtonCommand Error", exception: e);
                TreatException(e);
                // The backing field is reset directly, so the failed command is not run again
                // through the setter.
                measureButtonIsChecked = false;
                NotifyPropertyChanged(measureButtonIsCheckedEventArgs);
            }
        }

        /// <summary>
        /// Show or hide the menu of graph depending on the sensor type
        /// </summary>
        /// <param name="visible">The visibility</param>
        /// <param name="applyUseFartherEchoes">depend of parameter "use fartherest echo", only apply on power graph</param>
        private void SetGraphObjectVisibility(bool visible, bool applyUseFartherEchoes)
        {
            // Applies the same marker layout to both graphs from the current sensor's outputs and
            // detection modes, then optionally the power graph's limit display; nothing happens
            // without a current sensor. The visible flag drives the threshold and echo markers.
            // Hysteresis markers appear only in the default discrete mode, and only when the
            // graph's isShowHysteresis flag is also set.
            GraphViewModel[] allGraph = new GraphViewModel[] { this.Graph, PowerGraph };

            if (ProjectService.HasCurrentSensor)
            {
                foreach (GraphViewModel graph in allGraph)
                {
                    //Setup output display
                    if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput)
                    {
                        // Reflex shows the three reflector markers, Proxi shows only the proximity
                        // threshold, and any other mode shows near and far. Both Reflex and Proxi
                        // hide hysteresis.
                        switch (ParameterService.GetCurrentSensorMode())
                        {
                            case SensorDetectionMode.Reflex:
                                graph.Reflector.IsVisible = visible;
                                graph.ReflectorFar.IsVisible = visible;
                                graph.ReflectorNear.IsVisible = visible;
                                graph.HysteresisFar.IsVisible = false;
                                graph.HysteresisNear.IsVisible = false;
                                break;
                            case SensorDetectionMode.Proxi:
                                graph.ProximityThreshold.IsVisible = visible;
                                graph.ProximityThreshold.NotifyAllChanged();
                                graph.Near.IsVisible = false;
                                graph.Far.IsVisible = false;
                                graph.HysteresisFar.IsVisible = false;
                                graph.HysteresisNear.IsVisible = false;
                                break;
                            default: //extended or keyence
                                graph.Far.IsVisible = visible;
                                graph.Near.IsVisible = visible;
                                if (graph.isShowHysteresis && visible)
                                {
                                    graph.HysteresisFar.IsVisible = true;
                                    graph.HysteresisNear.IsVisible = true;
                                }
                                else
                                {
                                    graph.HysteresisFar.IsVisible = false;
                                    graph.HysteresisNear.IsVisible = false;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // A first output that is not discrete shows near and far without
                        // hysteresis, whatever the detection mode.
                        graph.Far.IsVisible = visible;
                        graph.Near.IsVisible = visible;
                        graph.HysteresisFar.IsVisible = false;
                        graph.HysteresisNear.IsVisible = false;
                    }
                    if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                    {
                        if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(1) is DiscreteOutput)
                        {
                            // Same pattern for the second output. Complementary hides every
                            // second-output threshold marker, whatever the visible flag says.
                            switch (ParameterService.GetCurrentSensorMode2())
                            {
                                case SensorDetectionMode2.Proxi:
                                    graph.ProximityThreshold2.IsVisible = visible;
                                    graph.ProximityThreshold2.NotifyAllChanged();
                                    graph.Near2.IsVisible = false;
                                    graph.Far2.IsVisible = false;
                                    graph.HysteresisFar2.IsVisible = false;
                                    graph.HysteresisNear2.IsVisible = false;
                                    break;
                                case SensorDetectionMode2.Complementary:
                                    graph.Near2.IsVisible = false;
                                    graph.Far2.IsVisible = false;
                                    graph.HysteresisFar2.IsVisible = false;
                                    graph.HysteresisNear2.IsVisible = false;
                                    break;
                                default: //extended or keyence
                                    graph.Far2.IsVisible = visible;
                                    graph.Near2.IsVisible = visible;
                                    if (graph.isShowHysteresis && visible)
                                    {
                                        graph.HysteresisFar2.IsVisible = true;
                                        graph.HysteresisNear2.IsVisible = true;
                                    }
                                    else
                                    {
                                        graph.HysteresisFar2.IsVisible = false;
                                        graph.HysteresisNear2.IsVisible = false;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            graph.Far2.IsVisible = visible;
                            graph.Near2.IsVisible = visible;
                            graph.HysteresisFar2.IsVisible = false;
                            graph.HysteresisNear2.IsVisible = false;
                        }
                    }
                    else
                    {
                        // Single-output sensors hide all second-output markers, including the
                        // second proximity threshold.
                        graph.Far2.IsVisible = false;
                        graph.Near2.IsVisible = false;
                        graph.ProximityThreshold2.IsVisible = false;
                        graph.HysteresisFar2.IsVisible = false;
                        graph.HysteresisNear2.IsVisible = false;
                    }
                    //display sensor echoes
                    graph.Echo1.IsVisible = visible;
                    graph.Echo2.IsVisible = visible;
                    graph.Echo3.IsVisible = visible;
                    graph.Echo4.IsVisible = visible;
                    graph.Echo5.IsVisible = visible;
                }

                if (applyUseFartherEchoes)
                {
                    // Defaults to true when the parameter is absent. For example, a value of "0"
                    // hides the power graph's foreground limit and shows its dead band, while "1"
                    // or a missing parameter does the opposite.
                    bool useFartherEchoes = true;

                    //only apply for power graph
                    if (ParameterService.ParameterExists(ParameterId.UseFartherEchoes))
                    {
                        useFartherEchoes = ParameterService.ReadParameter(ParameterId.UseFartherEchoes) == "1";
                    }
                    PowerGraph.ForegroundLimit.IsVisible = useFartherEchoes;
                    PowerGraph.DeadBand.IsVisible = !useFartherEchoes;
                }
            }
        }

        protected override void OnSensorSelected(Sensor sensor)
        {
            // A null sensor disables the tab and skips the graph setup.
            this.IsEnabled = sensor != null;

            if (this.IsEnabled)
            {
                // Only the main graph's hysteresis flag is reset. The markers are hidden, but the
                // power-graph limits are left as they are, because applyUseFartherEchoes is false.
                this.Graph.isShowHysteresis = false;
                SetGraphObjectVisibility(false, false);

                // The gain is shown only for sensors that have a DetectionGain parameter;
                // otherwise GainValue keeps its previous text, hidden.
                this.ShowGainValue = ParameterService.ParameterExists(ParameterId.DetectionGain);

                if(this.ShowGainValue)
                {
                    this.GainValue = ParameterService.ReadParameter(ParameterId.DetectionGain);
                }
            }
        }

        protected override void OnIsSelectedChanged()
        {
            // While idle, a change of tab selection refreshes marker visibility and the
            // power-graph limit display from the current parameters.
            if(!AnalyzeInProgress)
            {
                SetGraphObjectVisibility(false, true);
            }
        }

        protected override void OnProjectChanged(Project project)
        {
            // A new project disables the tab; OnSensorSelected enables it again when a non-null
            // sensor is selected.
            this.IsEnabled = false;
        }

        #endregion
        #region public property
        /// <summary>
        /// Value that indicate if the Analyze is in progress or not.
        /// </summary>
        bool analyzeInProgress;
        public bool AnalyzeInProgress
        {
            get
            {
                return analyzeInProgress;
            }
            set
            {
                // The equality guard avoids raising PropertyChanged for an unchanged value.
                if (analyzeInProgress == value)
                    return;

                analyzeInProgress = value;
                NotifyPropertyChanged(analyzeInProgressEventArgs);
            }
        }

        /// <summary>
        /// Graph to display.
        /// </summary>
        GraphViewModel graph;
        public GraphViewModel Graph
        {
            get
            {
                return graph;
            }
            set
            {
                if (graph == value)
                    return;

                graph = value;
                NotifyPropertyChanged(graphEventArgs);
            }
        }

        /// <summary>
        /// Graph to display for power.
        /// </summary>
        GraphViewModel powerGraph;
        
        public GraphViewModel PowerGraph
        {
            get
            {
                return powerGraph;
            }
            set
            {
                if (powerGraph == value)
                    return;

                powerGraph = value;
                NotifyPropertyChanged(powerGraphEventArgs);
            }
        }

        SimpleCommand<object, object> startProcessCommand;

        bool startButtonIsChecked;
        /// <summary>
        /// State of the Start Analyzer Button.
        /// </summary>
        public bool StartButtonIsChecked
        {
            get
            {
                return startButtonIsChecked;
            }
            set
            {
                // Only a real change runs ExecuteStartProcessCommand, so assigning the current
                // value neither starts nor stops anything.
                if (startButtonIsChecked == value)
                    return;

                startButtonIsChecked = value;
                NotifyPropertyChanged(startButtonIsCheckedEventArgs);
                // Cleared on every change, which is why AttachToMeasureView sets it only after
                // this setter has returned.
                measureHasLaunchedAnalyzer = false;
                this.ExecuteStartProcessCommand();

            }
        }

        bool recordChecked;
        public bool RecordButtonIsChecked
        {
            get
            {
                return this.recordChecked;
            }
            set
            {
                // Only a real change runs ExecuteRecordCommand. Code that must resync the UI
                // without side effects writes recordChecked and notifies directly.
                if (this.recordChecked == value)
                    return;

                this.recordChecked = value;
                NotifyPropertyChanged(recordCheckedEventArgs);
                this.ExecuteRecordCommand(value);

            }
        }

        bool measureButtonIsChecked;
        public bool MeasureButtonIsChecked
        {
            get
            {
                return measureButtonIsChecked;
            }
            set
            {
                if (measureButtonIsChecked == value)
                    return;

                // Only a real change opens or closes the measure popup.
                measureButtonIsChecked = value;
                NotifyPropertyChanged(measureButtonIsCheckedEventArgs);
                ExecuteMeasureButtonCommand(value);
            }
        }

        bool showGainValue;
        public bool ShowGainValue
        {
            get
            {
                return showGainValue;
            }
            set
            {
                if (showGainValue == value)
                    return;

                showGainValue = value;
                NotifyPropertyChanged(showGainValueEventArgs);
            }
        }

        string gainValue;

        public string GainValue
        {
            get
            {
                return gainValue;
            }
            set
            {
                // Holds the detection gain text read from the parameter service. It is refreshed
                // by the ParameterChanged handler and when a sensor is selected.
                if (gainValue == value)
                    return;

                gainValue = value;
                NotifyPropertyChanged(gainValueEventArgs);
                
            }
        }

        bool panelRecordMeasureIsVisible;
        public bool PanelRecordMeasureIsVisible
        {
            get
            {
                return panelRecordMeasureIsVisible;
            }
            set
            {
                // The value is set in OnCommunicationStateChanged and is true only while a
                // communication session is open.
                if (panelRecordMeasureIsVisible == value)
                    return;

                panelRecordMeasureIsVisible = value;
                NotifyPropertyChanged(panelRecordMeasureIsVisibleEventArgs);
            }
        }

        #endregion
        
        #region Notify Members

        /// <summary>
        /// The change argument for the AnalyzeInProgress property.
        /// </summary>
        readonly static PropertyChangedEventArgs analyzeInProgressEventArgs = ObservableHelper.CreateArgs<AnalyzerTabViewModel>(x => x.AnalyzeInProgress);

        /// <summary>
        /// The change argument for the graph property.
        /// </summary>
        readonly static PropertyChangedEventArgs graphEventArgs = ObservableHelper.CreateArgs<AnalyzerTabViewModel>(x => x.Graph);
        /// <summary>
        /// The change argument for the power graph property.
        /// </summary>
        readonly static PropertyChangedEventArgs powerGraphEventArgs = ObservableHelper.CreateArgs<AnalyzerTabViewModel>(x => x.PowerGraph);
        /// <summary>
        /// The change argument for the StartButtonIsChecked property.
        /// </summary>
        readonly static PropertyChangedEventArgs startButtonIsCheckedEventArgs = ObservableHelper.CreateArgs<AnalyzerTabViewModel>(x => x.StartButtonIsChecked);
        /// <summary>
        /// The change argument for the RecordButtonIsChecked property.
        /// </summary>
        public readonly static PropertyChangedEventArgs recordCheckedEventArgs = ObservableHelper.CreateArgs<AnalyzerTabViewModel>(x => x.RecordButtonIsChecked);
        /// <summary>
        /// The change argument for the MeasureButtonIsChecked property.
        /// </summary>
        public readonly static PropertyChangedEventArgs measureButtonIsCheckedEventArgs = ObservableHelper.CreateArgs<AnalyzerTabViewModel>(x => x.MeasureButtonIsChecked);

        /// <summary>
        /// The change argument for the ShowGainValue property.
        /// </summary>
        readonly static PropertyChangedEventArgs showGainValueEventArgs = ObservableHelper.CreateArgs<AnalyzerTabViewModel>(x => x.ShowGainValue);
        /// <summary>
        /// The change argument for the GainValue property.
        /// </summary>
        readonly static PropertyChangedEventArgs gainValueEventArgs = ObservableHelper.CreateArgs<AnalyzerTabViewModel>(x => x.GainValue);
        /// <summary>
        /// The change argument for the PanelRecordMeasureIsVisible property.
        /// </summary>
        readonly static PropertyChangedEventArgs panelRecordMeasureIsVisibleEventArgs = ObservableHelper.CreateArgs<AnalyzerTabViewModel>(x => x.PanelRecordMeasureIsVisible);

        #endregion
    }
}
