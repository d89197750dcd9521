/*
 * Provides the cycle-detection-time editor, its panel visibility and a command that resets it to
 * its default value. The editor is created once, bound to the CycleDetectionTime parameter
 * address. On each sensor selection the UI dispatcher decides whether the panel can be shown.
 * DetectionSettingsTabViewModel reads CycleDetectionTime to spot changes to this parameter.
 */
namespace MainModulePresentation.Views.DetectionSettings
{
    using System;
    using System.ComponentModel;
    using Cinch;
    using MainModulePresentation.ViewModel;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using Parameter = JaldeMex.XXSoftware.BusinessModel.Entity.Parameter;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using ALVATRO.ToolPattern.Parameters;
    using Service;
    using MainModulePresentation.Helper;
    using ALVATRO.ToolPattern.Logging;
    using System.Windows.Threading;

    /// <summary>
    /// Cycle time view model.
    /// </summary>
    [System.CLSCompliant(false)]
    public class CycleTimeViewModel : ViewModelBase
    {
        private static readonly PropertyChangedEventArgs cycleTimeEventArgs = ObservableHelper.CreateArgs<CycleTimeViewModel>(x => x.CycleTime);
        private static readonly PropertyChangedEventArgs showCycleTimePanelEventArgs = ObservableHelper.CreateArgs<CycleTimeViewModel>(x => x.ShowCycleTimePanel);

        private IntParameterUpDownEditorViewModel cycleTime;

        private bool showCycleTimePanel;

        private SimpleCommand<object, object> cycleTimeByDefault;

        /// <summary>
        /// Initializes a new instance of the <see cref="CycleTimeViewModel"/> class.
        /// </summary>
        /// <param name="msgBoxService">message box service</param>
        /// <param name="projectService">project service</param>
        /// <param name="paramService">parameter service.</param>
        /// <param name="userSettingService">User settings service</param>
        /// <param name="TSFparametersService">manager of the low level parameters</param>
        /// <param name="logService">Log service</param>
        public CycleTimeViewModel(IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            // The address must be set before the editor is created, because the editor is built
            // from it.
            this.CycleDetectionTime = ParameterId.CycleDetectionTime;
            this.CycleTime = new IntParameterUpDownEditorViewModel(this.CycleDetectionTime, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.ParameterService = paramService;
            this.ProjectService = projectService;

            // The visibility is recomputed on each sensor selection and applied on the UI
            // dispatcher because it is bound to the view.
            projectService.SensorSelected += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(
                    () =>
                    {
                        // The panel is shown only when a sensor is selected, the parameter exists
                        // for it and it is writable. Example: a sensor whose cycle-time parameter
                        // is read-only hides the panel.
                        if (args.Sensor != null && this.ParameterService.ParameterExists(this.CycleDetectionTime) && !this.ParameterService.GetParameter(this.CycleDetectionTime).ReadOnly)
                        {
                            this.ShowCycleTimePanel = true;
                        }
                        else
                        {
                            // This also covers a null sensor, so clearing the selection hides the
                            // panel.
                            this.ShowCycleTimePanel = false;
                        }
                    },
                    DispatcherPriority.Normal);
            };

            // The command is built once; CanExecuteCycleTimeByDefaultCommand is always true.
            this.cycleTimeByDefault = new SimpleCommand<object, object>(x => this.CanExecuteCycleTimeByDefaultCommand, x => this.ExecuteCycleTimeByDefaultCommand());
        }

        /// <summary>
        /// Gets or sets the cycle time.
        /// </summary>
        public IntParameterUpDownEditorViewModel CycleTime
        {
            get
            {
                return this.cycleTime;
            }

            set
            {
                if (this.cycleTime == value)
                {
                    return;
                }

                this.cycleTime = value;
                this.NotifyPropertyChanged(cycleTimeEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the parameters Cycle time
        /// </summary>
        public bool ShowCycleTimePanel
        {
            get
            {
                return this.showCycleTimePanel;
            }

            set
            {
                if (this.showCycleTimePanel == value)
                {
                    return;
                }

                this.showCycleTimePanel = value;
                this.NotifyPropertyChanged(showCycleTimePanelEventArgs);
            }
        }

        /// <summary>
        /// Gets ParameterService
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// Gets ProjectService
        /// </summary>
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Parameter address set once in the constructor and used by the editor, the visibility
        /// check and the default command.
        /// </summary>
        public int CycleDetectionTime { get; private set; }

        public SimpleCommand<object, object> CycleTimeByDefault
        {
            get
            {
                return this.cycleTimeByDefault;
            }
        }
        /// <summary>
        /// Always true, so the command itself never disables the reset button.
        /// </summary>
        private bool CanExecuteCycleTimeByDefaultCommand
        {
            get
            {
                return true;
            }
        }

        private void ExecuteCycleTimeByDefaultCommand()
        {
            // The parameter service applies the default directly by address, without going through
            // the editor's Value.
            this.ParameterService.ApplyDefaultValue(this.CycleDetectionTime); 
        }
    }
}
