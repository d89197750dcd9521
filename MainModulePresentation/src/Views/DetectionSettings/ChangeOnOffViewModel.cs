/*
 * Holds the on/off switching-point editors and a reset command for the detection-settings panel of
 * the currently selected sensor. Four integer editors are created in the constructor, one per
 * parameter address: ChangeOn and ChangeOff for the first channel, ChangeOn2 and ChangeOff2 for
 * the second. The SensorSelected handler decides from the sensor's output type whether the panel
 * is shown and whether it is in analog-plus-discrete mode. The ParameterChanged handler copies the
 * first-channel values into the second-channel parameters on DiscreteAndDiscrete sensors. Both
 * handlers post their work to the UI dispatcher, so the bound properties change only on the UI
 * thread.
 */
namespace MainModulePresentation.Views.DetectionSettings
{
    using System;
    using System.Collections.Generic;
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
    /// Change On/Off view model.
    /// </summary>
    [System.CLSCompliant(false)]
    public class ChangeOnOffViewModel : ViewModelBase
    {
        /// <summary>
        /// Each event-args object is built once per type and reused by its property's setter, so
        /// raising a notification creates no new object.
        /// </summary>
        private static readonly PropertyChangedEventArgs isAnalogDiscreteSensorEventArgs = ObservableHelper.CreateArgs<ChangeOnOffViewModel>(x => x.IsAnalogDiscreteSensor);
        private static readonly PropertyChangedEventArgs showChangeOnOffPanelEventArgs = ObservableHelper.CreateArgs<ChangeOnOffViewModel>(x => x.ShowChangeOnOffPanel);
        private static readonly PropertyChangedEventArgs changeOnEventArgs = ObservableHelper.CreateArgs<ChangeOnOffViewModel>(x => x.ChangeOn);
        private static readonly PropertyChangedEventArgs changeOn2EventArgs = ObservableHelper.CreateArgs<ChangeOnOffViewModel>(x => x.ChangeOn2);
        private static readonly PropertyChangedEventArgs changeOffEventArgs = ObservableHelper.CreateArgs<ChangeOnOffViewModel>(x => x.ChangeOff);
        private static readonly PropertyChangedEventArgs changeOff2EventArgs = ObservableHelper.CreateArgs<ChangeOnOffViewModel>(x => x.ChangeOff2);

        /// <summary>
        /// Set only by the SensorSelected handler; true only for OutputType.AnalogAndDiscrete.
        /// </summary>
        private bool isAnalogDiscreteSensor;
        private bool showChangeOnOffPanel;

        /// <summary>
        /// Editor for the first-channel on point; the parameter it edits is fixed by the address
        /// passed to its constructor.
        /// </summary>
        private IntParameterUpDownEditorViewModel changeOn;

        private IntParameterUpDownEditorViewModel changeOn2;

        private IntParameterUpDownEditorViewModel changeOff;

        private IntParameterUpDownEditorViewModel changeOff2;

        /// <summary>
        /// Created once in the constructor and exposed through ChangeOnOffByDefault.
        /// </summary>
        private SimpleCommand<object, object> changeOnOffByDefault;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeOnOffViewModel"/> class.
        /// </summary>
        /// <param name="msgBoxService">message box service</param>
        /// <param name="projectService">project service</param>
        /// <param name="paramService">parameter service.</param>
        /// <param name="userSettingService">User settings service</param>
        /// <param name="TSFparametersService">manager of the low level parameters</param>
        /// <param name="logService">Log service</param>
        public ChangeOnOffViewModel(IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            // The addresses are stored before the editors are built, because each editor is
            // created from one of these properties.
            this.parameterIdChangeOn = ParameterId.ChangeOn;
            this.parameterIdChangeOff = ParameterId.ChangeOff;
            this.parameterIdChangeOn2 = ParameterId.ChangeOn2;
            this.parameterIdChangeOff2 = ParameterId.ChangeOff2;

            // All four editors share the same services and differ only in their parameter address.
            this.ChangeOn = new IntParameterUpDownEditorViewModel(this.parameterIdChangeOn, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.ChangeOn2 = new IntParameterUpDownEditorViewModel(this.parameterIdChangeOn2, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.ChangeOff = new IntParameterUpDownEditorViewModel(this.parameterIdChangeOff, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.ChangeOff2 = new IntParameterUpDownEditorViewModel(this.parameterIdChangeOff2, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.ParameterService = paramService;
            this.ProjectService = projectService;

            // Runs on each sensor selection, but the flags are updated later on the UI dispatcher,
            // because they are bound to the view.
            projectService.SensorSelected += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(
                    () =>
                    {
                        // Maps each output type that has an on/off panel to the flags it needs;
                        // any other type falls to the else branch below and hides the panel.
                        var ts2mParameterTreatement = new Dictionary<OutputType, Action>
                        {
                            { OutputType.DiscreteAndDiscrete, () => { this.IsAnalogDiscreteSensor = false; this.ShowChangeOnOffPanel = true; } },
                            { OutputType.AnalogAndDiscrete, () => { this.IsAnalogDiscreteSensor = true; this.ShowChangeOnOffPanel = true; } },
                            { OutputType.Discrete, () => { this.IsAnalogDiscreteSensor = false; this.ShowChangeOnOffPanel = true; } }
                        };
                        // With no sensor nothing is changed, so both flags keep the values set for
                        // the previous sensor.
                        if (args.Sensor != null)
                        {
                            if (ts2mParameterTreatement.ContainsKey(args.Sensor.TypeOfOutput))
                            {
                                ts2mParameterTreatement[args.Sensor.TypeOfOutput]();
                            }
                            else
                            {
                                // Example: a sensor whose output type is not one of the three keys
                                // leaves IsAnalogDiscreteSensor false and hides the panel.
                                this.IsAnalogDiscreteSensor = false;
                                this.ShowChangeOnOffPanel = false;
                            }
                        }
                    },
                    DispatcherPriority.Normal);
            };
            // Keeps the second channel in step with the first: a change to ChangeOn, ChangeOff or
            // SensorMode2 can rewrite ChangeOn2 and ChangeOff2.
            paramService.ParameterChanged += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(
                    () =>
                    {
                        // ChangeOn2 and ChangeOff2 are left out of this check, so the writes below
                        // do not start this handler again.
                        if (args.Parameter.Address == this.parameterIdChangeOn || args.Parameter.Address == this.parameterIdChangeOff || args.Parameter.Address == ParameterId.SensorMode2)
                        {
                            // The copy is made only when a sensor is current, its output type is
                            // DiscreteAndDiscrete, and mode 2 is not Complementary; in
                            // Complementary mode the two channels keep their own values.
                            if (this.ProjectService.HasCurrentSensor
                                && this.ProjectService.CurrentProject.CurrentSensor.TypeOfOutput == OutputType.DiscreteAndDiscrete
                                && this.ParameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary)
                            {
                                // The values are read from the editors at the moment the
                                // dispatched action runs, not from the event arguments.
                                this.ParameterService.WriteParameter(this.parameterIdChangeOn2, this.ChangeOn.Value);
                                this.ParameterService.WriteParameter(this.parameterIdChangeOff2, this.ChangeOff.Value);
                            }
                        }
                    },
                    DispatcherPriority.Normal);
            };
            // The command can always run; see CanExecuteChangeOnOffByDefaultCommand.
            this.changeOnOffByDefault = new SimpleCommand<object, object>(x => this.CanExecuteChangeOnOffByDefaultCommand, x => this.ExecuteChangeOnOffByDefaultCommand());
        }

        /// <summary>
        /// Gets or sets a value indicating whether this sensor has analog and discrete output.
        /// </summary>
        public bool IsAnalogDiscreteSensor
        {
            get
            {
                return this.isAnalogDiscreteSensor;
            }

            set
            {
                // Assigning the current value again returns early and raises no PropertyChanged.
                if (this.isAnalogDiscreteSensor == value)
                {
                    return;
                }

                this.isAnalogDiscreteSensor = value;
                this.NotifyPropertyChanged(isAnalogDiscreteSensorEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ChangeOn/ChangeOff panel is shown
        /// </summary>
        public bool ShowChangeOnOffPanel
        {
            get
            {
                return this.showChangeOnOffPanel;
            }

            set
            {
                if (this.showChangeOnOffPanel == value)
                {
                    return;
                }

                this.showChangeOnOffPanel = value;
                this.NotifyPropertyChanged(showChangeOnOffPanelEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets the change on.
        /// The product sensing point used to start switching the output (near detection).
        /// </summary>
        public IntParameterUpDownEditorViewModel ChangeOn
        {
            get
            {
                return this.changeOn;
            }

            set
            {
                if (this.changeOn == value)
                {
                    return;
                }

                this.changeOn = value;
                this.NotifyPropertyChanged(changeOnEventArgs);
            }
        }

        /// <summary>
        /// Editor for the second-channel on point; on DiscreteAndDiscrete sensors outside
        /// Complementary mode its parameter is also written by the ParameterChanged handler in the
        /// constructor.
        /// </summary>
        public IntParameterUpDownEditorViewModel ChangeOn2
        {
            get
            {
                return this.changeOn2;
            }

            set
            {
                if (this.changeOn2 == value)
                {
                    return;
                }

                this.changeOn2 = value;
                this.NotifyPropertyChanged(changeOn2EventArgs);
            }
        }

        /// <summary>
        /// Gets or sets the change off.
        /// The product sensing point used to reset the output (far detection). This value must be higher than the
        /// Change ON value. It cannot be set higher than the maximum measurement range.
        /// </summary>
        public IntParameterUpDownEditorViewModel ChangeOff
        {
            get
            {
                return this.changeOff;
            }

            set
            {
                if (this.changeOff == value)
                {
                    return;
                }

                this.changeOff = value;
                this.NotifyPropertyChanged(changeOffEventArgs);
            }
        }

        /// <summary>
        /// Editor for the second-channel off point; it is written by the same handler as ChangeOn2
        /// and under the same conditions.
        /// </summary>
        public IntParameterUpDownEditorViewModel ChangeOff2
        {
            get
            {
                return this.changeOff2;
            }

            set
            {
                if (this.changeOff2 == value)
                {
                    return;
                }

                this.changeOff2 = value;
                this.NotifyPropertyChanged(changeOff2EventArgs);
            }
        }

        /// <summary>
        /// Gets parameter service
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// Gets ProjectService
        /// </summary>
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Parameter addresses fixed in the constructor; DetectionSettingsTabViewModel reads them
        /// to pick out on/off changes in its ParameterChanged handler.
        /// </summary>
        public int parameterIdChangeOn { get; private set; }
        public int parameterIdChangeOff { get; private set; }
        public int parameterIdChangeOn2 { get; private set; }
        public int parameterIdChangeOff2 { get; private set; }

        public SimpleCommand<object, object> ChangeOnOffByDefault
        {
            get
            {
                return this.changeOnOffByDefault;
            }
        }

        /// <summary>
        /// Always true, so the reset button is never disabled by the command itself.
        /// </summary>
        private bool CanExecuteChangeOnOffByDefaultCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Assigns the default values from the parameter service to the editors of one channel,
        /// chosen by output type; with no current sensor it does nothing.
        /// </summary>
        private void ExecuteChangeOnOffByDefaultCommand()
        {
            if (this.ProjectService.HasCurrentSensor)
            {
                if (this.ProjectService.CurrentProject.CurrentSensor.TypeOfOutput == OutputType.DiscreteAndDiscrete)
                {
                    this.ChangeOn.Value = this.ParameterService.ReadParameterDefaultValue(this.parameterIdChangeOn);
                    this.ChangeOff.Value = this.ParameterService.ReadParameterDefaultValue(this.parameterIdChangeOff);
                }
                else if (this.ProjectService.CurrentProject.CurrentSensor.TypeOfOutput == OutputType.AnalogAndDiscrete)
                {
                    // AnalogAndDiscrete sensors reset the second-channel pair, and the
                    // first-channel editors are left as they are.
                    this.ChangeOn2.Value = this.ParameterService.ReadParameterDefaultValue(this.parameterIdChangeOn2);
                    this.ChangeOff2.Value = this.ParameterService.ReadParameterDefaultValue(this.parameterIdChangeOff2);
                }
                else
                {
                    // Every other output type, including Discrete, resets the first-channel pair
                    // in the same way as DiscreteAndDiscrete.
                    this.ChangeOn.Value = this.ParameterService.ReadParameterDefaultValue(this.parameterIdChangeOn);
                    this.ChangeOff.Value = this.ParameterService.ReadParameterDefaultValue(this.parameterIdChangeOff);
                }
            }
        }
    }
}
