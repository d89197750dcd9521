namespace MainModulePresentation.Views.DetectionSettings
{
    using Cinch;
    using MainModulePresentation.Helper;
    using MainModulePresentation.Service;
    using MainModulePresentation.ViewModel;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using System;
    using System.ComponentModel;
    using System.Windows.Threading;
    using ALVATRO.ToolPattern.Parameters;

    /// <summary>
    /// View Model for Detection settings view
    /// </summary>
    [CLSCompliant(false)]
    public class GainViewModel : ViewModelBase
    {
        /// <summary>
        /// The event arguments for ShowGainPanel property
        /// </summary>
        private static readonly PropertyChangedEventArgs showGainPanelEventArgs =
            ObservableHelper.CreateArgs<GainViewModel>(x => x.ShowGainPanel);

        /// <summary>
        /// The event arguments for GainValue property
        /// </summary>
        private static readonly PropertyChangedEventArgs gainValueEventArgs =
            ObservableHelper.CreateArgs<GainViewModel>(x => x.GainValue);

        /// <summary>
        /// Gain Panel flag
        /// </summary>
        private bool showGainPanel;

        /// <summary>
        /// Gain Value
        /// </summary>
        private ParameterEditorViewModel gainValue;

        /// <summary>
        /// Command to reset gain to default value
        /// </summary>
        private SimpleCommand<object, object> gainByDefault;

        /// <summary>
        /// Initializes a new instance of the <see cref="GainViewModel" /> class
        /// </summary>
        /// <param name="msgBoxService">Message box service instance</param>
        /// <param name="projectService">Project service</param>
        /// <param name="paramService">Parameter service</param>
        /// <param name="userSettingService">User setting service</param>
        /// <param name="TSFparametersService">ALVATRO parameters service</param>
        /// <param name="logService">Log service</param>
        public GainViewModel(IMessageBoxService msgBoxService,
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IParametersService TSFparametersService,
            ILogService logService)
            : base(msgBoxService, logService)
        {
            // The same identifier is used for the editor, the visibility check and the restore
            // command, so all three must stay in step.
            this.parameterIdGain = ParameterId.DetectionGain;

            // The editor is created once here; GainValue only raises a change notification if a
            // different instance is assigned later.
            this.GainValue = new ParameterEditorViewModel(this.parameterIdGain, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);

            this.ParameterService = paramService;
            this.ProjectService = projectService;

            projectService.SensorSelected += (sender, args) =>
            {
                // The event may be raised off the UI thread, so the bound ShowGainPanel property
                // is only set through the dispatcher.
                UIDispatcherHelper.InvokeAsync(
                    () =>
                    {
                        // The panel is shown only when a sensor is selected and that sensor
                        // exposes the gain parameter; deselecting a sensor always hides it.
                        this.ShowGainPanel = args.Sensor != null && this.ParameterService.ParameterExists(this.parameterIdGain);
                    },
                    DispatcherPriority.Normal);
            };

            // This handler queues an empty action, so a parameter change alone never updates the
            // gain panel.
            paramService.ParameterChanged += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(
                    () =>
                    {
                    },
                    DispatcherPriority.Normal);
            };

            // The command can always execute; the existence check happens inside the handler
            // instead, so a click with no gain parameter does nothing.
            this.gainByDefault = new SimpleCommand<object, object>(x => this.CanExecuteGainByDefaultCommand, x => this.ExecuteGainByDefaultCommand());
        }

        /// <summary>
        /// Gets parameter service
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// Gets Project Service
        /// </summary>
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Gain parameter identifier
        /// </summary>
        public int parameterIdGain { get; private set; }

        /// <summary>
        /// Gets and sets a value indicating whether the Gain Panel is shown or no
        /// </summary>
        public bool ShowGainPanel
        {
            get
            {
                return this.showGainPanel;
            }

            set
            {
                // Skipping equal values avoids raising PropertyChanged when the visibility is
                // unchanged.
                if (this.showGainPanel == value)
                {
                    return;
                }

                this.showGainPanel = value;
                this.NotifyPropertyChanged(showGainPanelEventArgs);
            }
        }

        /// <summary>
        /// Gets and sets the Gain value
        /// </summary>
        public ParameterEditorViewModel GainValue
        {
            get
            {
                return this.gainValue;
            }

            set
            {
                if (this.gainValue == value)
                {
                    return;
                }

                this.gainValue = value;
                this.NotifyPropertyChanged(gainValueEventArgs);
            }
        }


        /// <summary>
        /// Gets the command to restore default value
        /// </summary>
        public SimpleCommand<object, object> GainByDefault
        {
            get
            {
                return this.gainByDefault;
            }
        }


        /// <summary>
        /// Gets a value indicating if the command to restore the gain to its default value can be execute
        /// </summary>
        private bool CanExecuteGainByDefaultCommand
        {
            get { return true; }
        }

        /// <summary>
        /// Restore the gain value to default
        /// </summary>
        private void ExecuteGainByDefaultCommand()
        {
            // Without this check, restoring the default would target a parameter the selected
            // sensor does not have.
            if (this.ParameterService.ParameterExists(this.parameterIdGain))
            {
                this.ParameterService.ApplyDefaultValue(this.parameterIdGain);
            }
        }
    }
}
