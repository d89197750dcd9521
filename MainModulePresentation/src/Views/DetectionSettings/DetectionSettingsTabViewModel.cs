/*
 * Makes up the detection-settings tab from six child view models, all sharing the same services.
 * Each child handles its own part of the panel; this class enables the tab from the project and
 * sensor state. Its ParameterChanged handler maps each changed parameter address back to a child's
 * settings group and adds one to that group's product counter when a connection is present. The
 * children are created in the constructor before the handler is subscribed, because the handler
 * reads their parameter addresses.
 */
namespace MainModulePresentation.Views.DetectionSettings
{
    using System;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using Cinch;
    using MainModulePresentation.ViewModel;
    using System.ComponentModel;
    using ALVATRO.ToolPattern.Parameters;
    using System.Linq;
    using Service;
    using MainModulePresentation.Helper;
    using Parameter = JaldeMex.XXSoftware.BusinessModel.Entity.Parameter;
    using ALVATRO.ToolPattern.Logging;
    using System.Windows.Threading;

    /// <summary>
    /// Detection setting tab.
    /// </summary>
    [System.CLSCompliant(false)]
    public class DetectionSettingsTabViewModel : SettingTabViewModelBase
    {
        #region Fields

        /// <summary>
        /// Cached once per type and reused by the HysteresisViewModel and UnexpectedEchosViewModel
        /// setters.
        /// </summary>
        private static readonly PropertyChangedEventArgs hysteresisViewModelEventArgs = ObservableHelper.CreateArgs<DetectionSettingsTabViewModel>(x => x.HysteresisViewModel);
        private static readonly PropertyChangedEventArgs unexpectedEchosViewModelEventArgs = ObservableHelper.CreateArgs<DetectionSettingsTabViewModel>(x => x.UnexpectedEchosViewModel);

        private HysteresisViewModel hysteresisViewModel;

        private UnexpectedEchosViewModel unexpectedEchosViewModel;

        #endregion
        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the DetectionSettingsTabViewModel class.
        /// </summary>
        /// <param name="msgBoxService">interface that provide a message box service</param>
        /// <param name="projectService">interface that provide a project service</param>
        /// <param name="paramService">Parameter service</param>
        /// <param name="userSettingService">User settings service</param>
        /// <param name="communicationService">Communication service</param>
        /// <param name="viewModelResolver">Interface for viewmodel creation</param>
        /// <param name="TSFparametersService">manager of the low level parameters</param>
        /// <param name="logService">Log service</param>
        public DetectionSettingsTabViewModel(IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, ICommunicationService communicationService, IViewModelResolver viewModelResolver, IParametersService TSFparametersService, ILogService logService, ISutBrickService sutBrickService)
            : base(msgBoxService, projectService, communicationService, viewModelResolver, logService)
        {
            this.HelpPage = "4_detection_setting";
            // GraphViewModel comes from the base class, which is constructed before this body
            // runs, so the two graph-based children get whatever value it holds at that point.
            this.CycleTimeViewModel = new CycleTimeViewModel(msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.UnexpectedEchosViewModel = new UnexpectedEchosViewModel(msgBoxService, this.GraphViewModel, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.HysteresisViewModel = new HysteresisViewModel(msgBoxService, this.GraphViewModel, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.ChangeOnOff = new ChangeOnOffViewModel(msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.GainViewModel = new GainViewModel(msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.MultiplexerViewModel = new MultiplexerViewModel(msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            // Unlike the children's handlers, this one runs right away on the thread that raises
            // the event, with no dispatcher.
            paramService.ParameterChanged += (sender, args) =>
            {
                // With no connection nothing is counted, so changes made while disconnected are
                // not recorded.
                if (sutBrickService.SutConnect != null)
                {
                    // The checks below are separate ifs, so one change adds to every counter whose
                    // addresses match it.
                    if (args.Parameter.Address == this.CycleTimeViewModel.CycleDetectionTime)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductCycleTimeCounter, 1);
                    }
                    // Any of the three unexpected-echo parameters counts toward the same counter.
                    if (args.Parameter.Address == this.UnexpectedEchosViewModel.BackgroundLimitParam || args.Parameter.Address == this.UnexpectedEchosViewModel.ForegroundLimitParam || args.Parameter.Address == this.UnexpectedEchosViewModel.UseFartherEchoesParam)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductUnexpectedEchoesCounter, 1);
                    }
                    if (args.Parameter.Address == this.HysteresisViewModel.HysteresisFarParam || args.Parameter.Address == this.HysteresisViewModel.HysteresisNearParam)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductHysteresisCounter, 1);
                    }
                    // Because && binds tighter than ||, this reads as: a first-channel on/off
                    // address with the first output discrete, or a second-channel address on a
                    // dual-output sensor whose second output is discrete. HasDualOutput is checked
                    // before ElementAt(1) is reached.
                    if ((args.Parameter.Address == this.ChangeOnOff.parameterIdChangeOn || args.Parameter.Address == this.ChangeOnOff.parameterIdChangeOff) && projectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput || (args.Parameter.Address == this.ChangeOnOff.parameterIdChangeOn2 || args.Parameter.Address == this.ChangeOnOff.parameterIdChangeOff2) && projectService.CurrentProject.CurrentSensor.HasDualOutput && projectService.CurrentProject.CurrentSensor.Outputs.ElementAt(1) is DiscreteOutput)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductChangeONOFFCounter, 1);
                    }
                    // A change to the gain parameter adds one to the gain counter.
                    if (args.Parameter.Address == this.GainViewModel.parameterIdGain)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductGainCounter, 1);
                    }
                    // Either multiplexer address adds one to the multiplexer counter.
                    if (args.Parameter.Address == this.MultiplexerViewModel.parameterIdInterconnectedSensor || args.Parameter.Address == this.MultiplexerViewModel.parameterIdSensorAddress)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductMultiplexerCounter, 1);
                    }
                }
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the multiplexer
        /// </summary>
        public MultiplexerViewModel MultiplexerViewModel { get; set; }

        /// <summary>
        /// Gets or sets the Gain
        /// </summary>
        public GainViewModel GainViewModel { get; set; }

        /// <summary>
        /// Gets or sets the Hysteresis.
        /// </summary>
        public HysteresisViewModel HysteresisViewModel
        {
            get
            {
                return this.hysteresisViewModel;
            }

            set
            {
                if (this.hysteresisViewModel == value)
                {
                    return;
                }

                this.hysteresisViewModel = value;
                this.NotifyPropertyChanged(hysteresisViewModelEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets On/Off change
        /// </summary>
        public ChangeOnOffViewModel ChangeOnOff { get; set; }

        /// <summary>
        /// Gets or sets unexpected echoes.
        /// </summary>
        public UnexpectedEchosViewModel UnexpectedEchosViewModel
        {
            get
            {
                return this.unexpectedEchosViewModel;
            }

            set
            {
                if (this.unexpectedEchosViewModel == value)
                {
                    return;
                }

                this.unexpectedEchosViewModel = value;
                this.NotifyPropertyChanged(unexpectedEchosViewModelEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets cycle time.
        /// </summary>
        public CycleTimeViewModel CycleTimeViewModel { get; set; }

        #endregion

        #region Protected methods

        /// <summary>
        /// Called when the project changes
        /// </summary>
        /// <param name="project">current project</param>
        protected override void OnProjectChanged(Project project)
        {
            // The tab is enabled only when a project exists and it has a current sensor; a null
            // project disables it.
            this.IsEnabled = project != null && project.CurrentSensor != null;
        }

        /// <summary>
        /// Called when sensor is selected in the project
        /// </summary>
        /// <param name="sensor">The selected sensor</param>
        protected override void OnSensorSelected(Sensor sensor)
        {
            // Enabling is posted to the UI dispatcher because IsEnabled is bound to the view.
            UIDispatcherHelper.InvokeAsync(
                () =>
                {
                    // Any exception is logged and handed to TreatException, so it does not leave
                    // the dispatched action.
                    try
                    {
                        this.IsEnabled = sensor != null;
                    }
                    catch (Exception e)
                    {
                        Logger.Error(2u, "Detection settings VM OnSensorSelected", null, e);
                        this.TreatException(e);
                    }
                },
                DispatcherPriority.Normal);
        }
        #endregion
    }
}
