namespace MainModulePresentation.Views.TeachMethodSettings
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using Cinch;
    using MainModulePresentation.Helper;
    using MainModulePresentation.Service;
    using MainModulePresentation.ViewModel;
    using JaldeMex.XXSoftware.BusinessModel.Dto;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using ALVATRO.ToolPattern.Parameters;

    /// <summary>
    /// PushbuttonView's ViewModel.
    /// </summary>
    [System.CLSCompliant(false)]
    public class PushbuttonViewModel : ViewModelBase
    {
        private static readonly System.ComponentModel.PropertyChangedEventArgs stateValuesTypeEventArgs = ObservableHelper.CreateArgs<PushbuttonViewModel>(x => x.StateValues);
        private static readonly System.ComponentModel.PropertyChangedEventArgs currentStateValueEventArgs = ObservableHelper.CreateArgs<PushbuttonViewModel>(x => x.CurrentStateValue);
        private static readonly System.ComponentModel.PropertyChangedEventArgs teachTimeoutEventArgs = ObservableHelper.CreateArgs<PushbuttonViewModel>(x => x.TeachTimeout);
        private static readonly System.ComponentModel.PropertyChangedEventArgs timeoutInfiniteEventArgs = ObservableHelper.CreateArgs<PushbuttonViewModel>(x => x.TimeoutInfinite);

        private List<object> stateValues;
        private object currentStateValue;
        private IntParameterUpDownEditorViewModel teachTimeout;
        private bool timeoutInfinite;
        private SimpleCommand<object, object> pushButtonByDefault;

        /// <summary>
        /// Initializes a new instance of the <see cref="PushbuttonViewModel"/> class.
        /// </summary>
        /// <param name="projectService">An <see cref="IProjectService"/> used to handle the Standalone configuration app.</param>
        /// <param name="paramService">A instance of <see cref="IParameterService"/> used to get a parameter value.</param>
        /// <param name="userSettingService">An Instance of <see cref="IUserSettingService"/> providing basic property and value.</param>
        /// <param name="msgBoxService">An <see cref="IMessageBoxService"/> used to display message boxes.</param>
        /// <param name="TSFparametersService">An <see cref="IParametersService"/> providing basic property to the parameter validation rules.</param>
        /// <param name="logService">An <see cref="ILogService"/> used to handle the  log.</param>
        public PushbuttonViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            this.parameterTeachDisabled = ParameterId.TeachDisabled;
            this.parameterTeachTimeOut = ParameterId.TeachTimeOut;

            // Timout
            this.TeachTimeout = new IntParameterUpDownEditorViewModel(this.parameterTeachTimeOut, this.MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);

            // The services must be assigned before CurrentStateValue is set below, because its
            // setter calls ParameterService.
            this.ParameterService = paramService;
            this.ProjectService = projectService;
            projectService.SensorSelected += this.OnProjectServiceSensorSelected;
            paramService.ParameterChanged += this.OnParamServiceParameterChanged;
            this.StateValues = System.Enum.GetValues(typeof(SensorTeachValue)).Cast<object>().ToList();
            this.CurrentStateValue = SensorTeachValue.Enabled;
            this.pushButtonByDefault = new SimpleCommand<object, object>(x => this.CanExecutePushButtonByDefaultCommand, x => this.ExecutePushButtonByDefaultCommand());
        }

        /// <summary>
        /// Gets an instance of <see cref="IParameterService"/> used to get a parameter value.
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// Gets an instance of <see cref="IProjectService"/> used to work with projects.
        /// </summary>
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Gets parameter teach disabled.
        /// </summary>
        public int parameterTeachDisabled { get; private set; }

        /// <summary>
        /// Gets parameter teach timeout.
        /// </summary>
        public int parameterTeachTimeOut { get; private set; }

        /// <summary>
        /// Gets or sets the possible teach state values.
        /// </summary>
        public List<object> StateValues
        {
            get
            {
                return this.stateValues;
            }

            set
            {
                if (this.stateValues == value)
                {
                    return;
                }

                this.stateValues = value;
                this.NotifyPropertyChanged(stateValuesTypeEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets currently selected teach state value.
        /// </summary>
        public object CurrentStateValue
        {
            get
            {
                return this.currentStateValue;
            }

            set
            {
                // A null current value never matches, so the first assignment always notifies and
                // writes the parameter.
                if (this.currentStateValue != null && this.currentStateValue.Equals(value))
                {
                    return;
                }

                this.currentStateValue = value;
                this.NotifyPropertyChanged(currentStateValueEventArgs);
                if (this.ParameterService.ParameterExists(this.parameterTeachDisabled))
                {
                    // Every accepted selection is written to the sensor parameter, including
                    // values that were just read from it. A null value throws at this cast.
                    this.ParameterService.WriteParameter(this.parameterTeachDisabled, ((int)value).ToString());
                }
            }
        }

        /// <summary>
        /// Gets or sets view model of teach timeout parameter editor.
        /// </summary>
        public IntParameterUpDownEditorViewModel TeachTimeout
        {
            get
            {
                return this.teachTimeout;
            }

            set
            {
                if (this.teachTimeout == value)
                {
                    return;
                }

                this.teachTimeout = value;
                this.NotifyPropertyChanged(teachTimeoutEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Timeout is infinite.
        /// </summary>
        public bool TimeoutInfinite
        {
            get
            {
                return this.timeoutInfinite;
            }

            set
            {
                if (this.timeoutInfinite == value)
                {
                    return;
                }

                this.timeoutInfinite = value;
                this.NotifyPropertyChanged(timeoutInfiniteEventArgs);

                // Clearing "infinite" restores the normal lower bound and validation rule. Old
                // rules are removed first, so each toggle leaves only one rule.
                if (!value)
                {
                    // restore default values
                    this.TeachTimeout.CleanRules();

                    this.TeachTimeout.MinValue = this.ParameterService.ReadParameterMinValue(this.parameterTeachTimeOut);

                    // On dual mode, the timeout default value is 0
                    if (this.ProjectService.HasCurrentSensor && this.ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                    {
                        this.TeachTimeout.Value = this.ParameterService.ReadParameterMinValue(this.parameterTeachTimeOut);
                    }
                    else
                    {
                        this.TeachTimeout.Value = this.ParameterService.ReadParameterDefaultValue(this.parameterTeachTimeOut);
                    }

                    this.TeachTimeout.AddRule(new ValidationResultRule(
                        "Value",
                        (object obj) =>
                        {
                            // The rule reads the editor's current value each time it runs, not the
                            // value it had when the rule was added.
                            return this.ParameterService.ValidateParameterValue(this.parameterTeachTimeOut, this.TeachTimeout.Value);
                        }));
                }
                else
                {
                    // With the validation rules removed and the minimum lowered to "0", the value
                    // 0, which stands for infinite, can be held without being rejected.
                    this.TeachTimeout.CleanRules();
                    this.TeachTimeout.MinValue = "0";
                    this.TeachTimeout.Value = "0";
                }
            }
        }

        /// <summary>
        /// Gets PushButtonByDefault Command.
        /// </summary>
        public SimpleCommand<object, object> PushButtonByDefault => this.pushButtonByDefault;

        private bool CanExecutePushButtonByDefaultCommand => true;

        private void OnProjectServiceSensorSelected(object sender, JaldeMex.XXSoftware.BusinessModel.ServiceInterface.SensorEventArgs e)
        {
            // The panel is refreshed before the teach state is read, and both run on the UI
            // thread.
            UIDispatcherHelper.InvokeAsync(
                () =>
                {
                    this.ManagePushButtonPanel(e.Sensor);

                    // get current value
                    if (this.ParameterService.ParameterExists(this.parameterTeachDisabled))
                    {
                        // The read value is pushed through the CurrentStateValue setter, which
                        // writes it back to the same parameter unless it matches the current
                        // selection.
                        this.CurrentStateValue = (SensorTeachValue)int.Parse(this.ParameterService.ReadParameter(this.parameterTeachDisabled));
                    }
                }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void OnParamServiceParameterChanged(object sender, JaldeMex.XXSoftware.BusinessModel.ServiceInterface.ParameterEventArgs e)
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                // Push Button parameter changed, so update the panel
                switch (e.Parameter.Address)
                {
                    // A change to either teach parameter refreshes the timeout panel. A change to
                    // the teach state parameter does not refresh CurrentStateValue here.
                    case var x when x == this.parameterTeachDisabled || x == this.parameterTeachTimeOut:
                        this.ManagePushButtonPanel(this.ProjectService.CurrentProject.CurrentSensor);
                        break;
                }
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void ManagePushButtonPanel(Sensor sensor)
        {
            #region Teach Timeout
            if (this.ParameterService.ParameterExists(this.parameterTeachTimeOut))
            {
                // int.Parse throws if the stored value is not a whole number.
                int value = int.Parse(this.ParameterService.ReadParameter(this.parameterTeachTimeOut));

                // if param value is 0, this means TeachTimeoutInfinite to true and CheckBox to checked
                this.TimeoutInfinite = 0 == value;
            }
            #endregion
        }

        private void ExecutePushButtonByDefaultCommand()
        {
            if (this.ParameterService.ParameterExists(this.parameterTeachDisabled))
            {
                // After the default is applied it is read back, so the selection shown matches
                // what the service now holds.
                this.ParameterService.ApplyDefaultValue(this.parameterTeachDisabled);
                this.CurrentStateValue = (SensorTeachValue)int.Parse(this.ParameterService.ReadParameter(this.parameterTeachDisabled));
            }

            if (this.ParameterService.ParameterExists(this.parameterTeachTimeOut))
            {
                // The timeout checkbox is not refreshed here. It follows only when a
                // ParameterChanged event arrives for this address.
                this.ParameterService.ApplyDefaultValue(this.parameterTeachTimeOut);
            }
        }
    }
}
