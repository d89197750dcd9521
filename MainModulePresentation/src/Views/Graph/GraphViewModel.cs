/*
 * Shows the selected sensor's detection settings as draggable markers on a graph and keeps them in
 * step with the sensor parameters in both directions. When a sensor is selected or the distance
 * unit changes, RefreshGraph reads the parameters, scales them so the range lands at x = 90, and
 * wires each marker's left and right bounds. When the user moves a marker, its new position label
 * is written back to the parameter service in OnObjectViewModelPropertyChanged. Parameter changes
 * coming from the service are applied to the markers in OnParameterServiceParameterChanged, and
 * the shared ignoreRefresh flag keeps the two directions from feeding each other. The
 * detection-mode handlers choose which markers are shown and how the limits are bounded, and the
 * target marker's position is classified into a TargetArea and sent over the mediator.
 */
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.Graph
{

    /// <summary>
    /// The marker view models are created once in the constructor and kept for the lifetime of this
    /// view model; each refresh only re-reads their values and rewires their bounds.
    /// </summary>
    [CLSCompliant(false)]
    public class GraphViewModel : MainModulePresentation.ViewModel.ViewModelBase
    {

        /// <summary>
        /// Graph x at which the reflector is placed when the user switches to reflex mode. It uses
        /// the same scaled units in which the range marker sits at RangeInitialXPosition.
        /// </summary>
        public const double ReflectorInitialPosition = 75;
        /// <summary>
        /// Kept equal to the literal 90 that RefreshGraph uses as its scale divisor; changing one
        /// without the other moves the range marker off this x after a refresh.
        /// </summary>
        public const int RangeInitialXPosition = 90;
        /// <summary>
        /// The target is put back at (15, 15) on every refresh, whatever the user's last placement
        /// was.
        /// </summary>
        public const int TargetInitialXPosition = 15;
        public const int TargetInitialYPosition = 15;
        /// <summary>
        /// Holds all 23 markers, so one change (scale, unit, rules, sensor-selected flag,
        /// increments) can be applied to each marker and their PropertyChanged events can be
        /// subscribed in one pass.
        /// </summary>
        List<GraphObjectViewModel> objectVM;
        /// <summary>
        /// Last value received with SHOW_HYSTERESIS; it is stored even when the current mode keeps
        /// the hysteresis markers hidden.
        /// </summary>
        public bool isShowHysteresis;

        //********************************Cinch Methods*************************************
        [ImportingConstructor]
        public GraphViewModel(IMessageBoxService msgBoxService,
            IParameterService paramService,
            IProjectService projectService,
            IUserSettingService userSettingService,
            IViewModelResolver viewModelResolver,
            IParametersService TSFparametersService,
            ILogService logService) : base(msgBoxService, logService)
        {
            // Registering with the Cinch mediator is what lets the [MediatorMessageSink] methods
            // ShowHysteresis and ShowUnexpectedEchoes receive their messages.
            Mediator.Instance.Register(this);
            ParameterService = paramService;
            ProjectService = projectService;
            UserSettingService = userSettingService;
            // Both subscriptions go through the services stored on the lines just above, so those
            // assignments must come first.
            ProjectService.SensorSelected += OnProjectServiceSensorSelected;
            ParameterService.ParameterChanged += OnParameterServiceParameterChanged;
            // Output-1 and output-2 markers share a type, and OnObjectViewModelPropertyChanged
            // tells them apart only by these Label strings, so a label changed here must also be
            // changed there.
            Near = new NearViewModel(msgBoxService, paramService, projectService, logService) { Label = "GraphNear1Lbl" };
            Far = new FarViewModel(msgBoxService, paramService, projectService, logService) { Label = "GraphFar1Lbl" };
            Near2 = new NearViewModel(msgBoxService, paramService, projectService, logService) { Label = "GraphNear2Lbl" };
            Far2 = new FarViewModel(msgBoxService, paramService, projectService, logService) { Label = "GraphFar2Lbl" };
            DeadBand = new DeadBandViewModel(msgBoxService, paramService, projectService, logService);
            Range = new RangeViewModel(msgBoxService, paramService, projectService, logService);
            // The target is fetched by key as a shared instance rather than created, so other view
            // models that resolve the same key see the same marker.
            Target = viewModelResolver.GetSharedViewModel<TargetViewModel>("GraphTargetViewModel");
            BackgroundLimit = new BackgroundLimitViewModel(msgBoxService, paramService, projectService, logService);
            ForegroundLimit = new ForegroundLimitViewModel(msgBoxService, paramService, projectService, logService);
            Echo1 = new EchoViewModel(msgBoxService, paramService, projectService, logService);
            Echo2 = new EchoViewModel(msgBoxService, paramService, projectService, logService);
            Echo3 = new EchoViewModel(msgBoxService, paramService, projectService, logService);
            Echo4 = new EchoViewModel(msgBoxService, paramService, projectService, logService);
            Echo5 = new EchoViewModel(msgBoxService, paramService, projectService, logService);
            // Hysteresis markers start hidden, and ShowHysteresis shows them only in hysteresis
            // mode. AssociatedObject links each one to the near or far marker it follows while
            // ObserveAssociatedObject is on.
            HysteresisFar = new HysteresisViewModel(ParameterId.HysteresisFar, msgBoxService, paramService, projectService, logService) { Label = "GraphHysteresisFarLblO1", IsVisible = false, AssociatedObject = Far };
            HysteresisNear = new HysteresisViewModel(ParameterId.HysteresisNear, msgBoxService, paramService, projectService, logService) { Label = "GraphHysteresisNearLblO1", IsVisible = false, AssociatedObject = Near };
            HysteresisFar2 = new HysteresisViewModel(ParameterId.HysteresisFar2, msgBoxService, paramService, projectService, logService) { Label = "GraphHysteresisFarLblO2", IsVisible = false, AssociatedObject = Far2 };
            HysteresisNear2 = new HysteresisViewModel(ParameterId.HysteresisNear2, msgBoxService, paramService, projectService, logService) { Label = "GraphHysteresisNearLblO2", IsVisible = false, AssociatedObject = Near2 };
            Reflector = new ReflectorViewModel(msgBoxService, paramService, projectService, logService);
            // The reflector near and far markers are tied to the reflector marker through
            // AssociatedObject.
            ReflectorNear = new ReflectorNearViewModel(msgBoxService, paramService, projectService, logService) { AssociatedObject = Reflector };
            ReflectorFar = new ReflectorFarViewModel(msgBoxService, paramService, projectService, logService) { AssociatedObject = Reflector };
            ProximityThreshold = new ProximityThresholdViewModel(msgBoxService, paramService, projectService, logService) { Label = "GraphThreshold1Lbl" };
            ProximityThreshold2 = new ProximityThresholdViewModel(msgBoxService, paramService, projectService, logService) { Label = "GraphThreshold2Lbl" };

            // The echo markers appear only in this list; they get scale, unit and visibility from
            // RefreshGraph but are not positioned anywhere in this class.
            objectVM = new List<GraphObjectViewModel>();
            objectVM.AddRange(
                new GraphObjectViewModel[] {
                DeadBand,
                Range,
                Target,
                Far,
                Near,
                Far2,
                Near2,
                BackgroundLimit,
                ForegroundLimit,
                Reflector,
                ReflectorFar,
                ReflectorNear,
                ProximityThreshold,
                ProximityThreshold2,
                Echo1,
                Echo2,
                Echo3,
                Echo4,
                Echo5,
                HysteresisFar,
                HysteresisNear,
                HysteresisFar2,
                HysteresisNear2
                }
                );
            // The range starts at x = 90, the same divisor used for scaling, so it keeps its place
            // before a sensor is loaded. It is set before the markers are watched, so nothing is written.
            Range.XPosition = RangeInitialXPosition;

            // Each marker is subscribed once. The handler ignores events while ignoreRefresh is
            // set, and it stays set from construction until the first RefreshGraph completes.
            objectVM.ForEach(x => x.PropertyChanged += OnObjectViewModelPropertyChanged);

            // Distance-unit changes arrive through a separate parameter service. The graph is
            // rebuilt only when a project and a sensor are current, because RefreshGraph reads the
            // sensor's outputs.
            TSFparametersService.ParameterValueChanged += (object sender, ParameterValueChangedEventArgs e) =>
           {
               if (e.ParameterName == userSettingService.DistanceUnitParameterName)
               {
                   if ((ProjectService.CurrentProject != null) && (ProjectService.CurrentProject.CurrentSensor != null))
                   {
                       // Queued at Loaded priority, so it runs after pending WPF data-binding and
                       // render work on the UI thread.
                       UIDispatcherHelper.InvokeAsync(() =>
                       {
                           RefreshGraph(ProjectService.CurrentProject.CurrentSensor);
                           // Labels are refreshed after RefreshGraph, so they are formatted with
                           // the new unit that it has just set on every marker.
                           DeadBand.UpdateLabel();
                           Range.UpdateLabel();
                           ForegroundLimit.UpdateLabel();
                           BackgroundLimit.UpdateLabel();
                           ReflectorFar.UpdateLabel();
                           ReflectorNear.UpdateLabel();
                       }, DispatcherPriority.Loaded);

                   }
               }
           };

            // Seeded from the stored setting. The setter writes the value back only if it differs
            // from the field's default of false.
            userSettingService.ApplicationLanguageChanged += OnUserSettingServiceApplicationLanguageChanged;
            GraphHelpIsChecked = UserSettingService.GraphHelp;

        }

 

        //********************************Private Methods*************************************

        private void SetIncrement(UserDistanceUnit e)
        {
            // Step per unit: 1 for millimetres, 0.04 for inches. Any other UserDistanceUnit makes
            // the dictionary lookup throw KeyNotFoundException, and the initial 1 is always
            // overwritten.
            double increment = 1;
            Dictionary<UserDistanceUnit, double> d = new Dictionary<UserDistanceUnit, double>
            {
                {UserDistanceUnit.Millimeter,1},
                {UserDistanceUnit.Inch,0.04}
            };

            increment = d[e];

            // The range and dead band become the maximum and minimum increment of every
            // IIncrementableGraphObject; for example, a range of 3000 and a dead band of 300 give
            // 3000 and 300. UpdateNear and UpdateFar later replace these limits on Near and Far
            // with each other's values.
            double rangeValue = double.Parse(ParameterService.ReadParameter((ushort)ParameterId.Range), CultureInfo.InvariantCulture);
            double deadBandValue = double.Parse(ParameterService.ReadParameter((ushort)ParameterId.Deadband), CultureInfo.InvariantCulture);

            objectVM.OfType<IIncrementableGraphObject>().ToList().ForEach(x =>
            {
                x.Increment = increment;
                x.MaximumIncrement = rangeValue;
                x.MinimumIncrement = deadBandValue;
               
            });
           
        }

        private void OnUserSettingServiceApplicationLanguageChanged(object sender, ApplicationLanguageArgs e)
        {
            // Both the formatting culture and the UI culture follow the application language.
            // Parameter strings in this class are still parsed with the invariant culture, so this
            // does not change how they are read.
            System.Threading.Thread.CurrentThread.CurrentCulture = UserSettingService.CultureALVATRO;
            System.Threading.Thread.CurrentThread.CurrentUICulture = UserSettingService.CultureALVATRO;

            // With no current sensor nothing is displayed, so there is nothing to relabel.
            if ((ProjectService.CurrentProject != null) && (ProjectService.CurrentProject.CurrentSensor != null))
            {
                DeadBand.UpdateLabel();
                Range.UpdateLabel();
                ForegroundLimit.UpdateLabel();
                BackgroundLimit.UpdateLabel();
                ReflectorFar.UpdateLabel();
                ReflectorNear.UpdateLabel();
            }

        }

        /// <summary>
        /// Under the invariant culture this accepts a leading sign, thousands separators and a '.'
        /// decimal point, so "1,250.5" gives 1250.5. Malformed or empty text throws
        /// FormatException, and null throws ArgumentNullException.
        /// </summary>
        private static double ConvertToDouble(string val)
        {
            return double.Parse(val, NumberStyles.Number, CultureInfo.InvariantCulture);
        }

        private void OnProjectServiceSensorSelected(object sender, SensorEventArgs e)
        {
            // A null sensor is ignored, so the graph keeps showing the previous sensor's markers.
            if (e.Sensor != null)
            {
                // The rebuild is queued on the UI dispatcher at Loaded priority rather than run in
                // the event's own context.
                UIDispatcherHelper.InvokeAsync(() => { RefreshGraph(e.Sensor); }, DispatcherPriority.Loaded);
            }
        }

        /// <summary>
        /// Rebuilds the whole graph from the parameter service for the given sensor. It clears
        /// rules, resets values, recomputes increments and scale, places the markers, rewires
        /// bounds, resets the target and queues the mode handlers. All of this runs with
        /// ignoreRefresh set, so none of the positions it assigns are written back as parameters.
        /// </summary>
        private void RefreshGraph(Sensor theSensor)
        {
            try
            {
                // Set first so that the PositionLabel changes caused by the resets and positioning
                // below are not treated as user moves.
                ignoreRefresh = true;
                foreach (var item in objectVM)
                {
                    // Every marker has its rules cleared before any value is reset, so the resets
                    // run before the new bounds further down are assigned.
                    item.CleanRules();
                }
                foreach (var item in objectVM)
                {
                    item.DistanceUnit = UserSettingService.DistanceUnitALVATRO;
                }

                //set viewmodel values to call valueof, which calculates min and max
                DeadBand.ResetViewModelValues();
                Range.ResetViewModelValues();
                Far.ResetViewModelValues();
                Near.ResetViewModelValues();
                BackgroundLimit.ResetViewModelValues();
                ForegroundLimit.ResetViewModelValues();
                Reflector.ResetViewModelValues();
                ReflectorFar.ResetViewModelValues();
                ReflectorNear.ResetViewModelValues();
                ProximityThreshold.ResetViewModelValues();
                HysteresisNear.ResetViewModelValues();
                HysteresisFar.ResetViewModelValues();

                // Output-2 markers are reset only on dual-output sensors. On single-output sensors
                // they keep their old values, and OnDetectionMode2Changed hides them.
                if (theSensor.HasDualOutput)
                {
                    Far2.ResetViewModelValues();
                    Near2.ResetViewModelValues();
                    ProximityThreshold2.ResetViewModelValues();
                    HysteresisNear2.ResetViewModelValues();
                    HysteresisFar2.ResetViewModelValues();
                }

                // Increments depend on the unit set just above and on the Range and Deadband
                // parameters, so this call must follow the unit loop.
                SetIncrement(UserSettingService.DistanceUnitALVATRO);

                // These are raw parameter strings parsed later by ConvertToDouble, so a malformed
                // value throws into the catch block below.
                string nearPosLabel = ParameterService.ReadParameter((ushort)ParameterId.Near);
                string farPosLabel = ParameterService.ReadParameter((ushort)ParameterId.Far);
                // The output-2 strings stay empty on single-output sensors. They are parsed only
                // inside HasDualOutput checks, which keeps ConvertToDouble from seeing an empty
                // string.
                string near2PosLabel = string.Empty, far2PosLabel = string.Empty;

                if (theSensor.HasDualOutput)
                {
                    near2PosLabel = ParameterService.ReadParameter((ushort)ParameterId.Near2);
                    far2PosLabel = ParameterService.ReadParameter((ushort)ParameterId.Far2);
                }

                var rangeLabel = ParameterService.ReadParameter((ushort)ParameterId.Range);
                var deadbandLabel = ParameterService.ReadParameter((ushort)ParameterId.Deadband);
                var bgPosLabel = ParameterService.ReadParameter((ushort)ParameterId.BackgroundLimit);
                var fgPosLabel = ParameterService.ReadParameter((ushort)ParameterId.ForegroundLimit);

                // Output 1 is Outputs.ElementAt(0) and output 2 is ElementAt(1). Hysteresis
                // markers follow their near or far marker only for a discrete output, and
                // OnDetectionModeChanged narrows this further to hysteresis mode.
                HysteresisFar.ObserveAssociatedObject = theSensor.Outputs.ElementAt(0) is DiscreteOutput;
                HysteresisNear.ObserveAssociatedObject = theSensor.Outputs.ElementAt(0) is DiscreteOutput;

                // Analog outputs get their hysteresis markers zeroed.
                if (theSensor.Outputs.ElementAt(0) is AnalogOutput)
                {
                    HysteresisNear.PositionValue = 0;
                    HysteresisFar.PositionValue = 0;
                }

                if (theSensor.HasDualOutput)
                {
                    HysteresisFar2.ObserveAssociatedObject = theSensor.Outputs.ElementAt(1) is DiscreteOutput;
                    HysteresisNear2.ObserveAssociatedObject = theSensor.Outputs.ElementAt(1) is DiscreteOutput;

                    if (theSensor.Outputs.ElementAt(1) is AnalogOutput)
                    {
                        HysteresisNear2.PositionValue = 0;
                        HysteresisFar2.PositionValue = 0;
                    }
                }

                // The scale maps parameter distance to graph x so that the range sits at 90. For
                // example, a range of 3000 gives a scale of 33.33, which puts a dead band of 300
                // at x = 9 and a far of 1500 at x = 45. A range of 0 makes the scale 0, and the
                // divisions below then give infinity or NaN instead of throwing.
                var scale_range = ConvertToDouble(rangeLabel) / 90;
                //set scale
                objectVM.ForEach(x => { x.Scale = scale_range; });
                /*
                 *  Initialize range
                 */
                Range.XPosition = ConvertToDouble(rangeLabel) / scale_range;

                // Each marker's x is its parameter value divided by the same scale, which was set
                // on every marker just above.
                DeadBand.XPosition = ConvertToDouble(deadbandLabel) / scale_range;
                BackgroundLimit.XPosition = ConvertToDouble(bgPosLabel) / scale_range;
                ForegroundLimit.XPosition = ConvertToDouble(fgPosLabel) / scale_range;

                Far.XPosition = ConvertToDouble(farPosLabel) / scale_range;
                Near.XPosition = ConvertToDouble(nearPosLabel) / scale_range;
                if (theSensor.HasDualOutput)
                {
                    Far2.XPosition = ConvertToDouble(far2PosLabel) / scale_range;
                    Near2.XPosition = ConvertToDouble(near2PosLabel) / scale_range;
                }
                // The proximity threshold writes back to the Near parameter, so it is placed on
                // the near marker.
                ProximityThreshold.XPosition = Near.XPosition;

                if (theSensor.HasDualOutput)
                {
                    ProximityThreshold2.XPosition = Near2.XPosition;
                }

                /*
                 *  Initialize boundaries
                 */
                Far.RightBound = BackgroundLimit;
                // Near and Far are bounded by each other and by the foreground and background
                // limits. The limits are in turn bounded by the dead band and the range. Output-2
                // near and far use the same two limits.
                Near.RightBound = Far;
                if (theSensor.HasDualOutput)
                {
                    Far2.RightBound = BackgroundLimit;
                    Near2.RightBound = Far2;
                }
                DeadBand.RightBound = Range;
                // The range and the dead band are the outer ends of the chain; each takes the
                // result of its own Clone() as its outer bound instead of another marker.
                Range.RightBound = Range.Clone() as RangeViewModel;
                BackgroundLimit.RightBound = Range;
                // These limit bounds are only defaults. OnDetectionModeChanged and
                // OnDetectionMode2Changed, queued below, rebind the limits to the reflector
                // markers, to each other, or back to Near and Far, depending on the mode.
                ForegroundLimit.RightBound = Near;
                // Reflector near and far sit on either side of the reflector, inside the
                // foreground limit and the range.
                ReflectorNear.RightBound = Reflector;
                ReflectorNear.LeftBound = ForegroundLimit;
                ReflectorFar.RightBound = Range;
                ReflectorFar.LeftBound = Reflector;
                ProximityThreshold.RightBound = BackgroundLimit;
                if (theSensor.HasDualOutput)
                {
                    ProximityThreshold2.RightBound = BackgroundLimit;
                }
                // The near band lies between the foreground limit and Far; the far band is bounded
                // on its left by Near.
                HysteresisNear.RightBound = Far;
                HysteresisNear.LeftBound = ForegroundLimit;
                if (theSensor.HasDualOutput)
                {
                    HysteresisNear2.RightBound = Far2;
                    HysteresisNear2.LeftBound = ForegroundLimit;
                }
                Far.LeftBound = Near;
                Near.LeftBound = ForegroundLimit;
                if (theSensor.HasDualOutput)
                {
                    Far2.LeftBound = Near2;
                    Near2.LeftBound = ForegroundLimit;
                }
                DeadBand.LeftBound = DeadBand.Clone() as DeadBandViewModel;
                Range.LeftBound = DeadBand;
                BackgroundLimit.LeftBound = Far;
                ForegroundLimit.LeftBound = DeadBand;
                ProximityThreshold.LeftBound = ForegroundLimit;
                if (theSensor.HasDualOutput)
                {
                    ProximityThreshold2.LeftBound = ForegroundLimit;
                }
                HysteresisFar.LeftBound = Near;
                if (theSensor.HasDualOutput)
                {
                    HysteresisFar2.LeftBound = Near2;
                }


                /*
                 *  Initialize target
                 */
                Target.XPosition = TargetInitialXPosition;
                // Setting TargetPosition to Other always runs OnTargetPositionChanged, because
                // that method leaves the field at None. Listeners therefore receive Other for the
                // reset target.
                Target.YPosition = TargetInitialYPosition ;
                TargetPosition = TargetArea.Other;
                // Both handlers queue their work on the dispatcher, so it runs after this refresh
                // has finished and ignoreRefresh is false again. Their bound choices then replace
                // the defaults set above.
                OnDetectionModeChanged();
                OnDetectionMode2Changed();


                //Visibility
                objectVM.ForEach(x => x.IsSensorSelected = (theSensor != null));

                // From here on, marker moves are written to the parameter service.
                ignoreRefresh = false;
            }
            catch (Exception ex)
            {

                // Errors are logged and passed to TreatException from the base class instead of
                // propagating to the dispatcher.
                Logger.Error(2u, "RefreshGraph", (string)null, ex);
                TreatException(ex);
            }

        }

        /// <summary>
        /// Writes a marker's new position to its sensor parameter when the user moves it. Only
        /// PositionLabel changes count, and the first matching branch wins. The NearViewModel
        /// branches exclude ProximityThresholdViewModel so that threshold moves reach the threshold
        /// branches further down.
        /// </summary>
        private void OnObjectViewModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!ignoreRefresh && e.PropertyName == GraphObjectViewModel.PositionLabelEventArgs.PropertyName)
            {
                GraphObjectViewModel obj = sender as GraphObjectViewModel;
                if (obj != null)
                {
                    // Set during the write so that PositionLabel changes raised synchronously by
                    // it are not handled again here.
                    ignoreRefresh = true;
                    // The Label set in the constructor decides whether output 1 or output 2 is
                    // written. An empty or null position label is never written.
                    if (sender is FarViewModel && !string.IsNullOrEmpty(Far.PositionLabel) && obj.Label == "GraphFar1Lbl")
                    {
                        ParameterService.WriteParameter((ushort)ParameterId.Far, Far.PositionLabel);
                    }
                    else
                        if (sender is FarViewModel && !string.IsNullOrEmpty(Far2.PositionLabel) && obj.Label == "GraphFar2Lbl")
                    {
                        ParameterService.WriteParameter((ushort)ParameterId.Far2, Far2.PositionLabel);
                    }
                    else
                        if (sender is NearViewModel && !(sender is ProximityThresholdViewModel) && (sender as NearViewModel).IsVisible && !string.IsNullOrEmpty(Near.PositionLabel) && obj.Label == "GraphNear1Lbl")
                    {
                        // Hidden near markers fall through, so a near marker that is hidden in
                        // proximity mode does not write Near; in that mode the visible threshold
                        // writes it instead.
                        ParameterService.WriteParameter((ushort)ParameterId.Near, Near.PositionLabel);
                    }
                    else
                        if (sender is NearViewModel && !(sender is ProximityThresholdViewModel) && (sender as NearViewModel).IsVisible && !string.IsNullOrEmpty(Near2.PositionLabel) && obj.Label == "GraphNear2Lbl")
                    {
                        ParameterService.WriteParameter((ushort)ParameterId.Near2, Near2.PositionLabel);
                    }
                    else
                        if (sender is DeadBandViewModel && !string.IsNullOrEmpty(DeadBand.PositionLabel))
                    {
                        ParameterService.WriteParameter((ushort)ParameterId.Deadband, DeadBand.PositionLabel);
                    }
                    else
                        if (sender is RangeViewModel && !string.IsNullOrEmpty(Range.PositionLabel))
                    {
                        ParameterService.WriteParameter((ushort)ParameterId.Range, Range.PositionLabel);
                    }
                    else
                        if (sender is BackgroundLimitViewModel && !string.IsNullOrEmpty(BackgroundLimit.PositionLabel))
                    {
                        ParameterService.WriteParameter((ushort)ParameterId.BackgroundLimit, BackgroundLimit.PositionLabel);
                    }
                    else
                        if (sender is ForegroundLimitViewModel && !string.IsNullOrEmpty(ForegroundLimit.PositionLabel))
                    {
                        ParameterService.WriteParameter((ushort)ParameterId.ForegroundLimit, ForegroundLimit.PositionLabel);
                    }
                    else if (sender is ProximityThresholdViewModel && (sender as ProximityThresholdViewModel).IsVisible && !string.IsNullOrEmpty(ProximityThreshold.PositionLabel) && obj.Label == "GraphThreshold1Lbl")
                    {
                        // The threshold's position is stored in the Near parameter, the same one
                        // the near marker writes.
                        ParameterService.WriteParameter((ushort)ParameterId.Near, ProximityThreshold.PositionLabel);
                    }
                    else if (sender is ProximityThresholdViewModel && (sender as ProximityThresholdViewModel).IsVisible && !string.IsNullOrEmpty(ProximityThreshold2.PositionLabel) && obj.Label == "GraphThreshold2Lbl")
                    {
                        ParameterService.WriteParameter((ushort)ParameterId.Near2, ProximityThreshold2.PositionLabel);
                    }
                    ignoreRefresh = false;
                }
            }
        }

        /// <summary>
        /// Applies a parameter change from the service to the markers on the UI dispatcher. The
        /// ignoreRefresh check happens when the queued action runs, not when the event is raised.
        /// The flag stays set while markers are updated, so their label changes are not written
        /// back.
        /// </summary>
        private void OnParameterServiceParameterChanged(object sender, ParameterEventArgs e)
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                if (!ignoreRefresh)
                {
                    ignoreRefresh = true;
                    switch (e.Parameter.Address)
                    {
                        case (ushort)ParameterId.Range:
                            UpdateRange();
                            break;

                        case (ushort)ParameterId.Deadband:
                            UpdateDeadband();
                            break;

                        // Far is the background limit's left bound in window and hysteresis modes,
                        // so the background limit is read and re-notified again once Far has taken
                        // its new value.
                        case (ushort)ParameterId.Far:
                            UpdateBackground();
                            UpdateFar();
                            UpdateBackground();
                            break;

                        // Near is the foreground limit's right bound in window and hysteresis
                        // modes, so the foreground limit is refreshed on both sides of the near
                        // update.
                        case (ushort)ParameterId.Near:
                            UpdateForeground();
                            UpdateNear();
                            UpdateForeground();
                            break;

                        case (ushort)ParameterId.Far2:
                            UpdateBackground();
                            UpdateFar2();
                            UpdateBackground();
                            break;

                        case (ushort)ParameterId.Near2:
                            UpdateForeground();
                            UpdateNear2();
                            UpdateForeground();
                            break;

                        // Near and the threshold are bounded by the foreground limit, so they are
                        // re-notified. The output-2 markers are re-notified too, except when
                        // output 2 is Complementary, where OnDetectionMode2Changed hides them.
                        case (ushort)ParameterId.ForegroundLimit:
                            UpdateForeground();
                            Near.NotifyAllChanged();
                            ProximityThreshold.NotifyAllChanged();
                            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput && ParameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary)
                            {
                                Near2.NotifyAllChanged();
                                ProximityThreshold2.NotifyAllChanged();
                            }

                            break;

                        case (ushort)ParameterId.BackgroundLimit:
                            UpdateBackground();
                            Far.NotifyAllChanged();
                            ProximityThreshold.NotifyAllChanged();
                            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput && ParameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary)
                            {
                                Far2.NotifyAllChanged();
                                ProximityThreshold2.NotifyAllChanged();
                            }
                            break;
                        // Changes to the mode parameter pass userChange = true, which moves the
                        // reflector and proximity threshold to their starting positions.
                        case (ushort)ParameterId.SensorMode:
                            OnDetectionModeChanged(true);
                            break;
                        case (ushort)ParameterId.SensorMode2:
                            OnDetectionMode2Changed(true);
                            break;
                        // Re-reading Near and Far refreshes the increment limits they set on each
                        // other.
                        case (ushort)ParameterId.MinimumWindow:
                            UpdateFar();
                            UpdateNear();

                            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                            {
                                UpdateFar2();
                                UpdateNear2();
                            }

                            break;
                    }
                    ignoreRefresh = false;
                }
            }, DispatcherPriority.Normal);

        }

        /// <summary>
        /// Reads the background limit and applies it only if the service reports it valid, but
        /// refreshes the label and notifications either way. The returned raw value is not used by
        /// any caller in this class.
        /// </summary>
        private string UpdateBackground()
        {
            var ret = ParameterService.ReadParameter((ushort)ParameterId.BackgroundLimit);
            if (ParameterService.ValidateParameterValue((ushort)ParameterId.BackgroundLimit, ret).IsValid)
            {
                BackgroundLimit.PositionLabel = ret;
            }
            BackgroundLimit.UpdateLabel();
            BackgroundLimit.NotifyAllChanged();
            return ret;          
        }

        /// <summary>
        /// Same steps as UpdateBackground, applied to the foreground limit.
        /// </summary>
        private string UpdateForeground()
        {
            var ret = ParameterService.ReadParameter((ushort)ParameterId.ForegroundLimit);
            if (ParameterService.ValidateParameterValue((ushort)ParameterId.ForegroundLimit, ret).IsValid)
            {
                ForegroundLimit.PositionLabel = ret;
            }
            ForegroundLimit.UpdateLabel();
            ForegroundLimit.NotifyAllChanged();
            return ret;
        }

        /// <summary>
        /// Near and Far limit each other: Far's MinimumIncrement becomes Near's value and Near's
        /// MaximumIncrement becomes Far's. For example, Near 500 and Far 1200 give 500 and 1200,
        /// replacing the range and dead-band limits that SetIncrement gave these two markers.
        /// </summary>
        private void UpdateNear()
        {
            Near.PositionLabel = ParameterService.ReadParameter((ushort)ParameterId.Near);
            Far.MinimumIncrement = Near.PositionValue;
            Near.MaximumIncrement = Far.PositionValue;
            Far.NotifyAllChanged();
            // The threshold is copied from the Near parameter only on sensors that have a
            // SensorMode parameter.
            if (ParameterService.ParameterExists((ushort)ParameterId.SensorMode))
            {
                ProximityThreshold.PositionLabel = ParameterService.ReadParameter((ushort)ParameterId.Near);
                ProximityThreshold.NotifyAllChanged();
            }

        }

        private void UpdateNear2()
        {
            Near2.PositionLabel = ParameterService.ReadParameter((ushort)ParameterId.Near2);
            Far2.MinimumIncrement = Near2.PositionValue;
            Near2.MaximumIncrement = Far2.PositionValue;
            Far2.NotifyAllChanged();
            if (ParameterService.ParameterExists((ushort)ParameterId.SensorMode2))
            {
                ProximityThreshold2.PositionLabel = ParameterService.ReadParameter((ushort)ParameterId.Near2);
                ProximityThreshold2.NotifyAllChanged();
            }

        }

        /// <summary>
        /// Sets the same mutual limits as UpdateNear, starting from the far side. The threshold is
        /// left alone because it follows Near only.
        /// </summary>
        private void UpdateFar()
        {
            Far.PositionLabel = ParameterService.ReadParameter((ushort)ParameterId.Far);
            Near.MaximumIncrement = Far.PositionValue;
            Far.MinimumIncrement = Near.PositionValue;
            Near.NotifyAllChanged();
        }

        private void UpdateFar2()
        {
            Far2.PositionLabel = ParameterService.ReadParameter((ushort)ParameterId.Far2);
            Near2.MaximumIncrement = Far2.PositionValue;
            Far2.MinimumIncrement = Near2.PositionValue;
            Near2.NotifyAllChanged();
        }

        /// <summary>
        /// The dead band and range just take their new label; the markers they bound are not
        /// re-notified here.
        /// </summary>
        private void UpdateDeadband()
        {
            DeadBand.PositionLabel = ParameterService.ReadParameter((ushort)ParameterId.Deadband);
        }

        private void UpdateRange()
        {
            Range.PositionLabel = ParameterService.ReadParameter((ushort)ParameterId.Range);
        }

        /// <summary>
        /// Reconfigures the output-1 markers for the current detection mode: it rebinds the limits,
        /// sets visibility, positions the reflector and threshold, and re-notifies bindings.
        /// userChange is true only from the SensorMode parameter handler. RefreshGraph passes
        /// false, which keeps positions derived from current values.
        /// </summary>
        private void OnDetectionModeChanged(bool userChange=false)
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                // Detection modes apply only when output 1 is discrete. Otherwise the else branch
                // shows the near/far window and hides the reflector and threshold.
                if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput)
                {
                    Mediator.Instance.NotifyColleagues<object>("REFRESH_HELP_PAGE", null);
                    SensorDetectionMode value = ParameterService.GetCurrentSensorMode();

                    // In Proxi mode the limits bound each other directly, in Reflex mode they are
                    // bounded by the reflector markers, and in any other mode by Near and Far as
                    // in RefreshGraph.
                    if (value == SensorDetectionMode.Proxi)
                    {
                        BackgroundLimit.LeftBound = ForegroundLimit;
                        ForegroundLimit.RightBound = BackgroundLimit;
                    }
                    else
                    {
                        if (value == SensorDetectionMode.Reflex)
                        {
                            BackgroundLimit.LeftBound = ReflectorFar;
                            ForegroundLimit.RightBound = ReflectorNear;

                        }
                        else
                        {
                            BackgroundLimit.LeftBound = Far;
                            ForegroundLimit.RightBound = Near;
                        }
                    }

                    Reflector.IsVisible = value == SensorDetectionMode.Reflex;
                    ReflectorNear.IsVisible = value == SensorDetectionMode.Reflex;
                    ReflectorFar.IsVisible = value == SensorDetectionMode.Reflex;

                    // When the user switches mode, the reflector goes to ReflectorInitialPosition;
                    // otherwise it is placed by its own InitializePosition.
                    if (Reflector.IsVisible)
                    {
                        if (userChange)
                        {
                            Reflector.XPosition = ReflectorInitialPosition;
                        }
                        else
                        {
                            Reflector.InitializePosition();
                        }
                    }

                    //Activate observationn on associatedObject only when Sensor detection is one channel with hysteresis
                    HysteresisFar.ObserveAssociatedObject = HysteresisNear.ObserveAssociatedObject = value == SensorDetectionMode.Hysteresis;


                    Near.IsVisible = (value == SensorDetectionMode.Window) || (value == SensorDetectionMode.Hysteresis);
                    Far.IsVisible = (value == SensorDetectionMode.Window) || (value == SensorDetectionMode.Hysteresis);
                    ProximityThreshold.IsVisible =  value == SensorDetectionMode.Proxi;

                    if (ProximityThreshold.IsVisible)
                    {
                        if (userChange)
                        {
                            ignoreRefresh = true;
                            // When the user switches to proximity, the threshold is placed at half
                            // the Far default (a default of 1000 gives 500) and written to Near.
                            // ignoreRefresh keeps that position change from being written a second
                            // time as a marker move.
                            ProximityThreshold.PositionValue = double.Parse(ParameterService.ReadParameterDefaultValue((ushort)ParameterId.Far), CultureInfo.InvariantCulture) / 2;
                            ParameterService.WriteParameter((ushort)ParameterId.Near, ProximityThreshold.PositionLabel);
                            ignoreRefresh = false;
                        }
                        else
                        {
                            // On a refresh, the threshold takes Near's value, since both represent
                            // the Near parameter.
                            ProximityThreshold.PositionValue = Near.PositionValue;
                        }
                    }

                    // Bindings are re-notified with the flag set, so any label changes raised by
                    // the notifications are not written back.
                    ignoreRefresh = true;

                    ForegroundLimit.NotifyAllChanged();
                    BackgroundLimit.NotifyAllChanged();
                    Far.NotifyAllChanged();
                    Near.NotifyAllChanged();
                    Reflector.NotifyAllChanged();
                    ReflectorFar.NotifyAllChanged();
                    ReflectorNear.NotifyAllChanged();
                    ProximityThreshold.NotifyAllChanged();
                    HysteresisNear.NotifyAllChanged();
                    HysteresisFar.NotifyAllChanged();

                    ignoreRefresh = false;

                }
                else
                {
                    // When output 1 is not discrete, only its near/far window stays visible.
                    Reflector.IsVisible = false;
                    ReflectorNear.IsVisible = false;
                    ReflectorFar.IsVisible = false;
                    ProximityThreshold.IsVisible = false;
                    Near.IsVisible = true;
                    Far.IsVisible = true;
                }

            }, DispatcherPriority.Normal);

        }

        /// <summary>
        /// Does the same for output 2, which exists only on dual-output sensors. Output 1's mode is
        /// needed because a Complementary output 2 rebinds the shared limits as output 1's mode
        /// would; the mode counts as Hysteresis when output 1 is not discrete. When RefreshGraph
        /// queues both handlers, this one runs second, so its binding is the one that remains.
        /// </summary>
        private void OnDetectionMode2Changed(bool userChange = false)
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                {
                    if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(1) is DiscreteOutput)
                    {
                        Mediator.Instance.NotifyColleagues<object>("REFRESH_HELP_PAGE", null);
                        SensorDetectionMode value1 = SensorDetectionMode.Hysteresis;
                        if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput)
                        {
                            value1 = ParameterService.GetCurrentSensorMode();
                        }

                        SensorDetectionMode2 value = ParameterService.GetCurrentSensorMode2();

                        // Only Complementary mode touches the shared limits; other modes leave the
                        // bounds set by OnDetectionModeChanged.
                        if (value == SensorDetectionMode2.Complementary)
                        {

                            if (value1 == SensorDetectionMode.Proxi)
                            {
                                BackgroundLimit.LeftBound = ForegroundLimit;
                                ForegroundLimit.RightBound = BackgroundLimit;
                            }
                            else
                            {
                                if (value1 == SensorDetectionMode.Reflex)
                                {
                                    BackgroundLimit.LeftBound = ReflectorFar;
                                    ForegroundLimit.RightBound = ReflectorNear;

                                }
                                else
                                {
                                    BackgroundLimit.LeftBound = Far;
                                    ForegroundLimit.RightBound = Near;
                                }
                            }

                        }

                        //Activate observationn on associatedObject only when Sensor detection is one channel with hysteresis
                        HysteresisFar2.ObserveAssociatedObject = HysteresisNear2.ObserveAssociatedObject = value == SensorDetectionMode2.Hysteresis;

                        // In Complementary mode neither the near/far window nor the threshold of
                        // output 2 is shown.
                        Near2.IsVisible = (value == SensorDetectionMode2.Window) || (value == SensorDetectionMode2.Hysteresis);
                        Far2.IsVisible = (value == SensorDetectionMode2.Window) || (value == SensorDetectionMode2.Hysteresis);
                        ProximityThreshold2.IsVisible = (value == SensorDetectionMode2.Proxi);

                        if (ProximityThreshold2.IsVisible)
                        {
                            if (userChange)
                            {
                                ignoreRefresh = true;
                                // Same placement as for output 1: half the Far2 default, written
                                // to Near2 while ignoreRefresh is set.
                                ProximityThreshold2.PositionValue = double.Parse(ParameterService.ReadParameterDefaultValue((ushort)ParameterId.Far2), CultureInfo.InvariantCulture) / 2;
                                ParameterService.WriteParameter((ushort)ParameterId.Near2, ProximityThreshold2.PositionLabel);
                                ignoreRefresh = false;
                            }
                            else
                            {
                                ProximityThreshold2.PositionValue = Near2.PositionValue;
                            }
                        }

                        ignoreRefresh = true;

                        ForegroundLimit.NotifyAllChanged();
                        BackgroundLimit.NotifyAllChanged();
                        Far2.NotifyAllChanged();
                        Near2.NotifyAllChanged();
                        ProximityThreshold2.NotifyAllChanged();
                        HysteresisNear2.NotifyAllChanged();
                        HysteresisFar2.NotifyAllChanged();

                        ignoreRefresh = false;
                    }
                    else
                    {
                        // A non-discrete output 2 shows its near/far window.
                        ProximityThreshold2.IsVisible = false;
                        Near2.IsVisible = true;
                        Far2.IsVisible = true;
                    }
                }
                else
                {
                    // On a single-output sensor every output-2 marker is hidden.
                    ProximityThreshold2.IsVisible = false;
                    Near2.IsVisible = false;
                    Far2.IsVisible = false;
                }

            }, DispatcherPriority.Normal);

        }


        //********************************Properties*************************************
        protected IParameterService ParameterService { get; set; }
        protected IProjectService ProjectService { get; set; }
        protected IUserSettingService UserSettingService { get; set; }

        /// <summary>
        /// Near, Far, ProximityThreshold, HysteresisNear and HysteresisFar belong to output 1.
        /// Their "2" counterparts belong to output 2 and are positioned only on dual-output
        /// sensors.
        /// </summary>
        public virtual NearViewModel Near { get; set; }
        public virtual NearViewModel Near2 { get; set; }
        public virtual FarViewModel Far { get; set; }
        public virtual FarViewModel Far2 { get; set; }
        public virtual DeadBandViewModel DeadBand { get; set; }
        public virtual RangeViewModel Range { get; set; }
        public virtual TargetViewModel Target { get; set; }
        public virtual BackgroundLimitViewModel BackgroundLimit { get; set; }
        public virtual ForegroundLimitViewModel ForegroundLimit { get; set; }
        public virtual ReflectorViewModel Reflector { get; set; }
        public virtual ReflectorFarViewModel ReflectorFar { get; set; }
        public virtual ReflectorNearViewModel ReflectorNear { get; set; }
        public virtual ProximityThresholdViewModel ProximityThreshold { get; set; }
        public virtual ProximityThresholdViewModel ProximityThreshold2 { get; set; }
        public virtual HysteresisViewModel HysteresisFar { get; set; }
        public virtual HysteresisViewModel HysteresisNear { get; set; }
        public virtual HysteresisViewModel HysteresisFar2 { get; set; }
        public virtual HysteresisViewModel HysteresisNear2 { get; set; }
        public virtual EchoViewModel Echo1 { get; set; }
        public virtual EchoViewModel Echo2 { get; set; }
        public virtual EchoViewModel Echo3 { get; set; }
        public virtual EchoViewModel Echo4 { get; set; }
        public virtual EchoViewModel Echo5 { get; set; }

        /// <summary>
        /// Starts true, so marker events raised during construction and before the first
        /// RefreshGraph completes are not written to the sensor.
        /// </summary>
        bool ignoreRefresh = true;

        private TargetArea targetPosition;
        /// <summary>
        /// Works as a trigger: any assignment that differs from the stored value runs
        /// OnTargetPositionChanged, which then resets the field to None without notifying.
        /// </summary>
        public TargetArea TargetPosition
        {
            get { return targetPosition; }
            set
            {
                if (targetPosition != value)
                {
                    targetPosition = value;
                    NotifyPropertyChanged(targetPositionEventArgs);
                    OnTargetPositionChanged();
                }
            }
        }

        /// <summary>
        /// Queues a new classification of the target without assigning TargetPosition. It uses the
        /// current field value, which each classification leaves at None.
        /// </summary>
        internal void UpdateTargetPosition()
        {
            UIDispatcherHelper.InvokeAsync(() => { 
                OnTargetPositionChanged(); 
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Classifies the target into a TargetArea for output 1 and for output 2 and sends them as
        /// TARGET_HAS_MOVED_O1 and TARGET_HAS_MOVED_O2. Both values start as Other and are refined
        /// only when the target is reported in the detection area, a sensor is current and the
        /// graph is editable.
        /// </summary>
        private void OnTargetPositionChanged()
        {
            TargetArea value = TargetArea.Other;
            TargetArea value2 = TargetArea.Other;

            if (TargetPosition == TargetArea.InDetectionArea && ProjectService.HasCurrentSensor && !IsReadOnly)
            {

                // Inside the foreground-to-background window, the area depends on output 1's mode;
                // analog outputs use the plain near/far test.
                if (Target.PositionValue >= ForegroundLimit.PositionValue && Target.PositionValue <= BackgroundLimit.PositionValue)
                {
                    if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput)
                    {
                        var val = ParameterService.GetCurrentSensorMode();
                        switch (val)
                        {
                            case SensorDetectionMode.Reflex:
                                value = TreatTargetPositionReflexMode();
                                break;
                            case SensorDetectionMode.Proxi:
                                value = TreatTargetPositionProximityModeO1();
                                break;
                            case SensorDetectionMode.Window:
                                value = TreatTargetPositionWithNoHysteresisO1(value);
                                break;
                            default:
                                value = TreatTargetPositionWithHyteresisO1(value);
                                break;
                        }
                    }
                    else
                    {
                        value = TreatTargetPositionWithNoHysteresisO1(value);
                    }


                    // When output 2 is Complementary it reports the same area as output 1.
                    if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                    {
                        var val = ParameterService.GetCurrentSensorMode2();

                        switch (val)
                        {
                            case SensorDetectionMode2.Window:
                                value2 = TreatTargetPositionWithNoHysteresisO2(value2);
                                break;
                            case SensorDetectionMode2.Proxi:
                                value2 = TreatTargetPositionProximityModeO2();
                                break;
                            case SensorDetectionMode2.Complementary:
                                value2 = value;
                                break;
                            default:
                                value2 = TreatTargetPositionWithHyteresisO2(value2);
                                break;
                        }
                    }

                }
                else
                {
                    // Outside the window, only the strip between the dead band and the foreground
                    // limit has a name. For example, with dead band 100 and foreground 300, a
                    // target at 200 gives BetweenDeadbandAndForeground and a target at 3500 gives
                    // Other.
                    if (Target.PositionValue >= DeadBand.PositionValue && Target.PositionValue <= ForegroundLimit.PositionValue)
                    {
                        value = TargetArea.BetweenDeadbandAndForeground;
                        value2 = TargetArea.BetweenDeadbandAndForeground;
                    }
                    else
                    {
                        value = TargetArea.Other;
                        value2 = TargetArea.Other;
                    }
                }
            }

            // Messages are sent only when the target and every listed marker are valid and the
            // graph is editable; dual-output sensors add the output-2 markers to this check.
            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
            {
                if (Target.IsValid && ForegroundLimit.IsValid && BackgroundLimit.IsValid && Near.IsValid && Near2.IsValid && Far.IsValid && Far2.IsValid && ProximityThreshold.IsValid && ProximityThreshold2.IsValid &&  ReflectorFar.IsValid && ReflectorNear.IsValid && !IsReadOnly)
                {
                    Console.WriteLine("OnTargetPositionChanged - #1 #2");
                    Mediator.Instance.NotifyColleagues("TARGET_HAS_MOVED_O1", value);
                    Mediator.Instance.NotifyColleagues("TARGET_HAS_MOVED_O2", value2);
                }
            }
            else
            {
                if (Target.IsValid && ForegroundLimit.IsValid && BackgroundLimit.IsValid && Near.IsValid && Far.IsValid && ProximityThreshold.IsValid && ReflectorFar.IsValid && ReflectorNear.IsValid && !IsReadOnly)
                {
                    Console.WriteLine("OnTargetPositionChanged - #1");
                    Mediator.Instance.NotifyColleagues("TARGET_HAS_MOVED_O1", value);
                }
            }

            // Assigned to the field directly, skipping the setter, so no notification or new
            // classification follows. The next assignment of any value other than None runs the
            // classification again.
            targetPosition = TargetArea.None;
        }

        /// <summary>
        /// Proximity on output 1 checks in order: between dead band and foreground, at or before
        /// the threshold, then within a band above the threshold. The band's width is the minimum
        /// allowed value of MinimumWindow. With threshold 500 and band 20, a target at 510 gives
        /// BetweenThresholdAndHysteresisProximity and one at 530 gives AfterProximityThreshold.
        /// </summary>
        private TargetArea TreatTargetPositionProximityModeO1()
        {
            TargetArea value;
            if (Target.PositionValue >= DeadBand.PositionValue && Target.PositionValue <= ForegroundLimit.PositionValue)
            {
                value = TargetArea.BetweenDeadbandAndForeground;
            }
            else
            {
                if (Target.PositionValue <= ProximityThreshold.PositionValue)
                {
                    value = TargetArea.BeforeProximityThreshold;
                }
                else
                {
                    var hysteresis = ConvertToDouble(ParameterService.ReadParameterMinValue((ushort)ParameterId.MinimumWindow));
                    if (Target.PositionValue <= ProximityThreshold.PositionValue + hysteresis)
                    {
                        value = TargetArea.BetweenThresholdAndHysteresisProximity;
                    }
                    else
                    {
                        value = TargetArea.AfterProximityThreshold;
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Same tests as the output-1 version, made against ProximityThreshold2.
        /// </summary>
        private TargetArea TreatTargetPositionProximityModeO2()
        {
            TargetArea value2;
            if (Target.PositionValue >= DeadBand.PositionValue && Target.PositionValue <= ForegroundLimit.PositionValue)
            {
                value2 = TargetArea.BetweenDeadbandAndForeground;
            }
            else
            {
                if (Target.PositionValue <= ProximityThreshold2.PositionValue)
                {
                    value2 = TargetArea.BeforeProximityThreshold;
                }
                else
                {
                    var hysteresis = ConvertToDouble(ParameterService.ReadParameterMinValue((ushort)ParameterId.MinimumWindow));
                    if (Target.PositionValue <= ProximityThreshold2.PositionValue + hysteresis)
                    {
                        value2 = TargetArea.BetweenThresholdAndHysteresisProximity;
                    }
                    else
                    {
                        value2 = TargetArea.AfterProximityThreshold;
                    }
                }
            }
            return value2;
        }

        /// <summary>
        /// In reflex mode the target is before ReflectorNear, after it up to and including the
        /// reflector, or beyond the reflector. With ReflectorNear 800 and reflector 1000, a target
        /// at 900 gives AfterReflectorNear and one at 1100 gives AfterReflector.
        /// </summary>
        private TargetArea TreatTargetPositionReflexMode()
        {
            TargetArea value;
            if (Target.PositionValue < ReflectorNear.PositionValue)
            {
                value = TargetArea.BeforeReflectorNear;
            }
            else
            {
                if (Target.PositionValue > ReflectorNear.PositionValue && Target.PositionValue <= Reflector.PositionValue)
                {
                    value = TargetArea.AfterReflectorNear;
                }
                else
                {
                    value = TargetArea.AfterReflector;
                }
            }
            return value;
        }

        /// <summary>
        /// A window without hysteresis: the target is inside [Near, Far] inclusive, above Far, or
        /// below Near. The incoming value is returned if no branch matches.
        /// </summary>
        private TargetArea TreatTargetPositionWithNoHysteresisO1(TargetArea value)
        {
            if (Target.PositionValue >= Near.PositionValue && Target.PositionValue <= Far.PositionValue)
            {
                value = TargetArea.BetweenNearAndFar;
            }
            else if (Target.PositionValue > Far.PositionValue)
            {
                value = TargetArea.BetweenFarAndBackground;
            }
            else if (Target.PositionValue < Near.PositionValue)
            {
                value = TargetArea.BetweenForegroundAndNear;
            }

            return value;
        }

        /// <summary>
        /// Same window test as for output 1, using Near2 and Far2.
        /// </summary>
        private TargetArea TreatTargetPositionWithNoHysteresisO2(TargetArea value)
        {
            if (Target.PositionValue >= Near2.PositionValue && Target.PositionValue <= Far2.PositionValue)
            {
                value = TargetArea.BetweenNearAndFar;
            }
            else if (Target.PositionValue > Far2.PositionValue)
            {
                value = TargetArea.BetweenFarAndBackground;
            }
            else if (Target.PositionValue < Near2.PositionValue)
            {
                value = TargetArea.BetweenForegroundAndNear;
            }

            return value;
        }

        /// <summary>
        /// Like the plain window test, but outside the window it first checks a band read from the
        /// HysteresisFar or HysteresisNear parameter. With Far 1200 and HysteresisFar 50, a target
        /// at 1230 gives BetweenFarAndHysteresisFar and one at 1260 gives BetweenFarAndBackground.
        /// With Near 500 and HysteresisNear 50, a target at 460 gives BetweenNearAndHysteresisNear
        /// and one at 440 gives BetweenForegroundAndNear.
        /// </summary>
        private TargetArea TreatTargetPositionWithHyteresisO1(TargetArea value)
        {
            if (Target.PositionValue >= Near.PositionValue && Target.PositionValue <= Far.PositionValue)
            {
                value = TargetArea.BetweenNearAndFar;
            }
            else if (Target.PositionValue > Far.PositionValue)
            {
                var hysteresis = ConvertToDouble(ParameterService.ReadParameter((ushort)ParameterId.HysteresisFar));
                if (Target.PositionValue <= Far.PositionValue + hysteresis)
                {
                    value = TargetArea.BetweenFarAndHysteresisFar;
                }
                else
                {
                    value = TargetArea.BetweenFarAndBackground;
                }
            }
            else if (Target.PositionValue < Near.PositionValue)
            {
                var hysteresis = ConvertToDouble(ParameterService.ReadParameter((ushort)ParameterId.HysteresisNear));
                if (Target.PositionValue >= Near.PositionValue - hysteresis)
                {
                    value = TargetArea.BetweenNearAndHysteresisNear;
                }
                else
                {
                    value = TargetArea.BetweenForegroundAndNear;
                }
            }

            return value;
        }

        /// <summary>
        /// Same hysteresis test as for output 1, using Near2, Far2 and the HysteresisNear2 and
        /// HysteresisFar2 parameters.
        /// </summary>
        private TargetArea TreatTargetPositionWithHyteresisO2(TargetArea value)
        {
            if (Target.PositionValue >= Near2.PositionValue && Target.PositionValue <= Far2.PositionValue)
            {
                value = TargetArea.BetweenNearAndFar;
            }
            else if (Target.PositionValue > Far2.PositionValue)
            {
                var hysteresis = ConvertToDouble(ParameterService.ReadParameter((ushort)ParameterId.HysteresisFar2));
                if (Target.PositionValue <= Far2.PositionValue + hysteresis)
                {
                    value = TargetArea.BetweenFarAndHysteresisFar;
                }
                else
                {
                    value = TargetArea.BetweenFarAndBackground;
                }
            }
            else if (Target.PositionValue < Near2.PositionValue)
            {
                var hysteresis = ConvertToDouble(ParameterService.ReadParameter((ushort)ParameterId.HysteresisNear2));
                if (Target.PositionValue >= Near2.PositionValue - hysteresis)
                {
                    value = TargetArea.BetweenNearAndHysteresisNear;
                }
                else
                {
                    value = TargetArea.BetweenForegroundAndNear;
                }
            }

            return value;
        }

        /// <summary>
        /// Cached event args built from a property expression, so the notified name follows a
        /// rename of TargetPosition.
        /// </summary>
        private static readonly PropertyChangedEventArgs targetPositionEventArgs = ObservableHelper.CreateArgs<GraphViewModel>(x => x.TargetPosition);

        private bool isReadOnly;
        /// <summary>
        /// Also gates OnTargetPositionChanged: while read-only, the target is classified as Other
        /// and no TARGET_HAS_MOVED message is sent.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                if (isReadOnly != value)
                {
                    isReadOnly = value;
                    NotifyPropertyChanged(isReadOnlyEventArgs);
                    // The target marker is shown only in editable mode. The editable markers are
                    // locked in read-only mode.
                    Target.IsVisible = !value;

                    // Only the markers listed here are locked; the limits, range, dead band and
                    // reflector near/far markers keep their own setting.
                    Near.IsReadOnly = value;
                    Far.IsReadOnly = value;
                    Near2.IsReadOnly = value;
                    Far2.IsReadOnly = value;
                    Reflector.IsReadOnly = value;
                    ProximityThreshold.IsReadOnly = value;
                    ProximityThreshold2.IsReadOnly = value;
                    HysteresisFar.IsReadOnly = value;
                    HysteresisNear.IsReadOnly = value;
                    HysteresisFar2.IsReadOnly = value;
                    HysteresisNear2.IsReadOnly = value;
                }
            }
        }

        private static readonly PropertyChangedEventArgs isReadOnlyEventArgs = ObservableHelper.CreateArgs<GraphViewModel>(x => x.IsReadOnly);

        /// <summary>
        /// Reached through the mediator because the constructor registers this instance. Output-1
        /// bands follow show only when output 1 is discrete and in hysteresis mode; output-2 bands
        /// follow it only on dual-output sensors in hysteresis mode. Otherwise the bands are hidden
        /// whatever show is.
        /// </summary>
        [MediatorMessageSink("SHOW_HYSTERESIS")]
        public void ShowHysteresis(bool show)
        {
            isShowHysteresis = show;
            if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput && ParameterService.GetCurrentSensorMode() == SensorDetectionMode.Hysteresis)
            {
                HysteresisFar.IsVisible = show;
                HysteresisNear.IsVisible = show;
            }
            else
            {
                HysteresisFar.IsVisible = false;
                HysteresisNear.IsVisible = false;
            }

            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput && ParameterService.GetCurrentSensorMode2() == SensorDetectionMode2.Hysteresis)
            {
                HysteresisFar2.IsVisible = show;
                HysteresisNear2.IsVisible = show;
            }
            else
            {
                HysteresisFar2.IsVisible = false;
                HysteresisNear2.IsVisible = false;
            }
        }

        /// <summary>
        /// Shows or hides both limit markers together in response to SHOW_GROUND_LIMITS.
        /// </summary>
        [MediatorMessageSink("SHOW_GROUND_LIMITS")]
        public void ShowUnexpectedEchoes(bool show)
        {
            BackgroundLimit.IsVisible = show;
            ForegroundLimit.IsVisible = show;
        }

        private bool graphHelpIsChecked;
        /// <summary>
        /// Each real change is copied to UserSettingService.GraphHelp, so the stored setting
        /// follows the toggle.
        /// </summary>
        public bool GraphHelpIsChecked
        {
            get
            {
                return graphHelpIsChecked;
            }
            set
            {
                if (graphHelpIsChecked != value)
                {
                    graphHelpIsChecked = value;
                    NotifyPropertyChanged(graphHelpIsCheckedEventArgs);
                    UserSettingService.GraphHelp = value;
                }
            }
        }
        private static readonly PropertyChangedEventArgs graphHelpIsCheckedEventArgs = ObservableHelper.CreateArgs<GraphViewModel>(x => x.GraphHelpIsChecked);
    }
}
