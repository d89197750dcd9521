/*
 * Shows or hides six settings tabs according to which parameters the current sensor has. All six
 * visibility flags start collapsed. After each sensor selection or project change,
 * ManageVisibilityTab asks the parameter service which parameters exist and sets each flag from
 * its own group. The view model also fetches the shared graph view model and asks it to refresh
 * the target position when a measure action ends. Choosing a tab sends that tab's help page to
 * HelpPage and to the mediator. Changing IsContentEnabled also switches the graph between editable
 * and read-only.
 */
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using MainModulePresentation.Views.Graph;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using MainModulePresentation.Helper;

namespace MainModulePresentation.Views.Settings
{
    [CLSCompliant(false)]
    public class SettingsTabViewModel : TabViewModelBase
    {
        #region readOnly fields

        /// <summary>
        /// Each event args object is built once from a lambda, so the property name is taken from
        /// the property itself rather than typed as a string.
        /// </summary>
        public static readonly PropertyChangedEventArgs CurrentTabEventArgs = ObservableHelper.CreateArgs<SettingsTabViewModel>(x => x.CurrentTab);
        private static readonly PropertyChangedEventArgs grpahViewModelEventArgs = ObservableHelper.CreateArgs<SettingsTabViewModel>(x => x.GraphViewModel);

        public static readonly PropertyChangedEventArgs teachMethodSettingsTabView_VisibilityEventArgs = ObservableHelper.CreateArgs<SettingsTabViewModel>(x => x.TeachMethodSettingsTabView_Visibility);
        public static readonly PropertyChangedEventArgs outputSettingsTabView_VisibilityEventArgs = ObservableHelper.CreateArgs<SettingsTabViewModel>(x => x.OutputSettingsTabView_Visibility);
        public static readonly PropertyChangedEventArgs detectionSettingsTabView_VisibilityEventArgs = ObservableHelper.CreateArgs<SettingsTabViewModel>(x => x.DetectionSettingsTabView_Visibility);
        public static readonly PropertyChangedEventArgs advancedParameterTabView_VisibilityEventArgs = ObservableHelper.CreateArgs<SettingsTabViewModel>(x => x.AdvancedParameterTabView_Visibility);
        public static readonly PropertyChangedEventArgs noiseParameterTabView_VisibilityEventArgs = ObservableHelper.CreateArgs<SettingsTabViewModel>(x => x.NoiseParameterTabView_Visibility);
        public static readonly PropertyChangedEventArgs a_CAN_J1939_ParametersTabView_VisibilityEventArgs = ObservableHelper.CreateArgs<SettingsTabViewModel>(x => x.CAN_J1939_ParametersTabView_Visibility);

        #endregion

        #region fields

        /// <summary>
        /// The tab the view has selected; HelpPage follows its help page whenever it changes.
        /// </summary>
        private SettingTabViewModelBase currentTab;
        private GraphViewModel graphViewModel;
        private Visibility teachMethodSettingsTabView_Visibility;
        private Visibility outputSettingsTabView_Visibility;
        private Visibility detectionSettingsTabView_Visibility;
        private Visibility advancedParameterTabView_Visibility;
        private Visibility noiseParameterTabView_Visibility;
        private Visibility a_CAN_J1939_ParametersTabView_Visibility;

        #endregion

        #region constructor

        /// <summary>
        /// The container calls this constructor and supplies every service listed.
        /// </summary>
        [ImportingConstructor]
        public SettingsTabViewModel(IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService,
            IUserSettingService userSettingService, ICommunicationService comService, IViewModelResolver viewModelResolver, ILogService logService)
            : base(msgBoxService, projectService, comService, logService)
        {
            // A Visibility field starts as Visible, its enum default, so these assignments really
            // change each value to Collapsed and raise notifications. The tabs stay hidden until
            // ManageVisibilityTab runs for a sensor.
            OutputSettingsTabView_Visibility = Visibility.Collapsed;
            DetectionSettingsTabView_Visibility = Visibility.Collapsed;
            TeachMethodSettingsTabView_Visibility = Visibility.Collapsed;
            AdvancedParameterTabView_Visibility = Visibility.Collapsed;
            NoiseParameterTabView_Visibility = Visibility.Collapsed;
            CAN_J1939_ParametersTabView_Visibility = Visibility.Collapsed;

            // service
            ParameterService = paramService;

            // get shared viewmodels
            UIDispatcherHelper.Invoke(() =>
            {
                // The lookup goes through the UI dispatcher helper, so the shared graph view model
                // is fetched on the UI thread.
                GraphViewModel = viewModelResolver.GetSharedViewModel<GraphViewModel>("GraphViewModel");
            });

            // comsotion for be able to make refresh inside this view model
            comService.ActionTerminated += OnComServiceActionTerminated;
        }

        #endregion

        #region events handling

        /// <summary>
        /// Communication action has terminated
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">event arguments</param>
        private void OnComServiceActionTerminated(object sender, ActionTerminatedEventArgs e)
        {
            // Only measure actions matter here; all other finished communication actions are
            // ignored.
            if (e.Action == CommunicationAction.Measure)
            {
                GraphViewModel.UpdateTargetPosition();
            }
        }

        #endregion

        #region sensor or project handling

        /// <summary>
        /// Sensor selected has changed
        /// </summary>
        /// <param name="sensor">sensor selected</param>
        protected override void OnSensorSelected(Sensor sensor)
        {
            // update visibility
            this.IsSelected = this.IsEnabled = (sensor != null);
            // Visibility is recomputed from the project service's current sensor, not from the
            // sensor argument.
            ManageVisibilityTab();
        }

        /// <summary>
        /// Project has changed
        /// </summary>
        /// <param name="project">project selected</param>
        protected override void OnProjectChanged(Project project)
        {
            // Unlike OnSensorSelected, this only enables the tab and leaves IsSelected unchanged.
            this.IsEnabled = project != null && project.CurrentSensor != null;
            ManageVisibilityTab();
        }

        /// <summary>
        /// Manage the visibility of the tabs in Advanced Setting view
        /// </summary>
        private void ManageVisibilityTab()
        {
            // When there is no current sensor, nothing here runs and all six flags keep their last
            // values.
            if (this.ProjectService.HasCurrentSensor)
            {
                // One existing parameter in a group is enough to show its tab. For example, a
                // sensor that has only PulseLength2 still gets the output tab. The || operator
                // stops at the first parameter found.
                if (ParameterService.ParameterExists(ParameterId.TypeOfOutput1) ||
                    ParameterService.ParameterExists(ParameterId.TypeOfOutput2) ||
                    ParameterService.ParameterExists(ParameterId.PulseLength) ||
                    ParameterService.ParameterExists(ParameterId.PulseLength2) ||
                    ParameterService.ParameterExists(ParameterId.AverageO1) ||
                    ParameterService.ParameterExists(ParameterId.AverageO2) ||
                    ParameterService.ParameterExists(ParameterId.EcholossLimit) ||
                    ParameterService.ParameterExists(ParameterId.EcholossState) ||
                    ParameterService.ParameterExists(ParameterId.EcholossState2) ||
                    ParameterService.ParameterExists(ParameterId.DelaysOn) ||
                    ParameterService.ParameterExists(ParameterId.DelaysOff) ||
                    ParameterService.ParameterExists(ParameterId.DelaysOn2) ||
                    ParameterService.ParameterExists(ParameterId.DelaysOff2))
                {
                    OutputSettingsTabView_Visibility = Visibility.Visible;
                }
                else
                {
                    OutputSettingsTabView_Visibility = Visibility.Collapsed;
                }

                // The detection tab uses the same any-of rule over its change, hysteresis,
                // multiplexer, limit and echo parameters.
                if (ParameterService.ParameterExists(ParameterId.ChangeOn) ||
                    ParameterService.ParameterExists(ParameterId.ChangeOff) ||
                    ParameterService.ParameterExists(ParameterId.ChangeOn2) ||
                    ParameterService.ParameterExists(ParameterId.ChangeOff2) ||
                    ParameterService.ParameterExists(ParameterId.CycleDetectionTime) ||
                    ParameterService.ParameterExists(ParameterId.DetectionGain) ||
                    ParameterService.ParameterExists(ParameterId.HysteresisNear) ||
                    ParameterService.ParameterExists(ParameterId.HysteresisFar) ||
                    ParameterService.ParameterExists(ParameterId.HysteresisNear2) ||
                    ParameterService.ParameterExists(ParameterId.HysteresisFar2) ||
                    ParameterService.ParameterExists(ParameterId.MultiplexerInterconnectedSensor) ||
                    ParameterService.ParameterExists(ParameterId.MultiplexerSensorAddress) ||
                    ParameterService.ParameterExists(ParameterId.ForegroundLimit) ||
                    ParameterService.ParameterExists(ParameterId.BackgroundLimit) ||
                    ParameterService.ParameterExists(ParameterId.UseFartherEchoes))
                {
                    DetectionSettingsTabView_Visibility = Visibility.Visible;
                }
                else
                {
                    DetectionSettingsTabView_Visibility = Visibility.Collapsed;
                }

                // The teach tab appears if any offset, teach or reflector window parameter exists.
                // These are the parameters edited by the teach method child view models.
                if (ParameterService.ParameterExists(ParameterId.FarLimitOffset) ||
                    ParameterService.ParameterExists(ParameterId.NearLimitOffset) ||
                    ParameterService.ParameterExists(ParameterId.TeachDisabled) ||
                    ParameterService.ParameterExists(ParameterId.TeachTimeOut) ||
                    ParameterService.ParameterExists(ParameterId.NearReflectorWindow) ||
                    ParameterService.ParameterExists(ParameterId.FarReflectorWindow))
                {
                    TeachMethodSettingsTabView_Visibility = Visibility.Visible;
                }
                else
                {
                    TeachMethodSettingsTabView_Visibility = Visibility.Collapsed;
                }

                // Only three parameters control the advanced tab.
                if (ParameterService.ParameterExists(ParameterId.BurstPeriodNumber) ||
                    ParameterService.ParameterExists(ParameterId.EchoFilter) ||
                    ParameterService.ParameterExists(ParameterId.MinimumWindow))
                {
                    AdvancedParameterTabView_Visibility = Visibility.Visible;
                }
                else
                {
                    AdvancedParameterTabView_Visibility = Visibility.Collapsed;
                }

                // The noise tab depends on the three noise parameters.
                if (ParameterService.ParameterExists(ParameterId.NoisePhaseDetectMode) ||
                    ParameterService.ParameterExists(ParameterId.NoisePhaseDetectThreshold) ||
                    ParameterService.ParameterExists(ParameterId.NoiseIndicationTimeDelayOff)
                    )
                {
                    NoiseParameterTabView_Visibility = Visibility.Visible;
                }
                else
                {
                    NoiseParameterTabView_Visibility = Visibility.Collapsed;
                }

                // The CAN J1939 tab is shown when any name word or address parameter exists.
                if (ParameterService.ParameterExists(ParameterId.EcuNameWord1) ||
                    ParameterService.ParameterExists(ParameterId.EcuNameWord2) ||
                    ParameterService.ParameterExists(ParameterId.EcuNameWord3) ||
                    ParameterService.ParameterExists(ParameterId.EcuNameWord4) ||
                    ParameterService.ParameterExists(ParameterId.SourceAddress) ||
                    ParameterService.ParameterExists(ParameterId.DestinationAddress))
                {
                    CAN_J1939_ParametersTabView_Visibility = Visibility.Visible;
                }
                else
                {
                    CAN_J1939_ParametersTabView_Visibility = Visibility.Collapsed;
                }
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// selected tab
        /// </summary>
        public SettingTabViewModelBase CurrentTab
        {
            get
            {
                return currentTab;
            }
            set
            {
                // check if already same value
                if (ReferenceEquals(currentTab, value))
                {
                    return;
                }

                // else inform the subscribers
                currentTab = value;
                NotifyPropertyChanged(CurrentTabEventArgs);

                // update the help page
                if (value != null)
                {
                    // HelpPage is set later through a DataBind-priority dispatcher call, but the
                    // mediator message below goes out right away. Listeners may therefore get the
                    // new help page before HelpPage itself changes.
                    UIDispatcherHelper.InvokeAsync(() => { HelpPage = value.HelpPage; }, System.Windows.Threading.DispatcherPriority.DataBind);

                    // update the help page
                    Mediator.Instance.NotifyColleagues<string>("SHOW_HELP_IN_PANEL", value.HelpPage);
                }
            }
        }

        /// <summary>
        /// Graph view model
        /// </summary>
        public GraphViewModel GraphViewModel
        {
            get
            {
                return graphViewModel;
            }
            set
            {
                // check if already same value
                if (ReferenceEquals(graphViewModel, value))
                {
                    return;
                }

                // else inform the subscribers
                graphViewModel = value;
                // Views bound to the graph are told about a new instance only when the reference
                // actually changes.
                NotifyPropertyChanged(grpahViewModelEventArgs);
            }
        }

        /// <summary>
        /// Is content enabled
        /// </summary>
        public override bool IsContentEnabled
        {
            get
            {
                return base.IsContentEnabled;
            }
            set
            {
                // set value
                base.IsContentEnabled = value;

                // set read only attribute in graph
                if (GraphViewModel != null)
                {
                    // The null check covers the case where the graph view model has not been set.
                    GraphViewModel.IsReadOnly = !value;
                }
            }
        }

        /// <summary>
        /// Set once in the constructor; ManageVisibilityTab relies on it for its parameter lookups.
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        public Visibility TeachMethodSettingsTabView_Visibility
        {
            get
            {
                return teachMethodSettingsTabView_Visibility;
            }
            set
            {
                // Setting the same value again raises no change notification; the five other
                // visibility setters follow the same rule.
                if (value != teachMethodSettingsTabView_Visibility)
                {
                    teachMethodSettingsTabView_Visibility = value;
                    NotifyPropertyChanged(teachMethodSettingsTabView_VisibilityEventArgs);
                }
            }
        }

        public Visibility OutputSettingsTabView_Visibility
        {
            get
            {
                return outputSettingsTabView_Visibility;
            }
            set
            {
                if (value != outputSettingsTabView_Visibility)
                {
                    outputSettingsTabView_Visibility = value;
                    NotifyPropertyChanged(outputSettingsTabView_VisibilityEventArgs);
                }
            }
        }

        public Visibility DetectionSettingsTabView_Visibility
        {
            get
            {
                return detectionSettingsTabView_Visibility;
            }
            set
            {
                if (value != detectionSettingsTabView_Visibility)
                {
                    detectionSettingsTabView_Visibility = value;
                    NotifyPropertyChanged(detectionSettingsTabView_VisibilityEventArgs);
                }
            }
        }

        public Visibility AdvancedParameterTabView_Visibility
        {
            get
            {
                return advancedParameterTabView_Visibility;
            }
            set
            {
                if (value != advancedParameterTabView_Visibility)
                {
                    advancedParameterTabView_Visibility = value;
                    NotifyPropertyChanged(advancedParameterTabView_VisibilityEventArgs);
                }
            }
        }

        public Visibility NoiseParameterTabView_Visibility
        {
            get
            {
                return noiseParameterTabView_Visibility;
            }
            set
            {
                if (value != noiseParameterTabView_Visibility)
                {
                    noiseParameterTabView_Visibility = value;
                    NotifyPropertyChanged(noiseParameterTabView_VisibilityEventArgs);
                }
            }
        }

        public Visibility CAN_J1939_ParametersTabView_Visibility
        {
            get
            {
                return a_CAN_J1939_ParametersTabView_Visibility;
            }
            set
            {
                if (value != a_CAN_J1939_ParametersTabView_Visibility)
                {
                    a_CAN_J1939_ParametersTabView_Visibility = value;
                    NotifyPropertyChanged(a_CAN_J1939_ParametersTabView_VisibilityEventArgs);
                }
            }
        }

        #endregion
    }
}
