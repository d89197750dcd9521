/*
 * Manages the pulse-length setting for one output, 1 or 2, chosen in the constructor. That choice
 * fixes both the pulse-length and delay-off parameter addresses. The view model exposes an integer
 * editor for the pulse length, plus three UI states: whether the panel is visible, whether pulse
 * length is switched on, and the output number label. These are recomputed from the current
 * sensor's outputs and detection modes. ParameterChanged and SensorSelected handlers queue those
 * recomputations through UIDispatcherHelper. Turning IsPulseLengthEnabled on or off through its
 * setter writes parameters back through ParameterService. The refresh path sets the field
 * directly, so recomputing never triggers those writes.
 */
using Cinch;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;
using MainModulePresentation.Helper;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.OutputSettings
{
    [CLSCompliant(false)]
    public class PulseLengthViewModel : ViewModelBase
    {
        #region Properties
        /// <summary>
        /// Holds 1 or 2, checked in the constructor. Methods below use OutputId - 1 as the index
        /// into the sensor's Outputs.
        /// </summary>
        public int OutputId { get; private set; }

        /// <summary>
        /// PulseLengthParameterId getter
        /// </summary>
        public int PulseLengthParameterId { get; set; }

        /// <summary>
        /// DelayOFFParameterId getter 
        /// </summary>
        public int DelayOFFParameterId { get; set; }

        /// <summary>
        /// ParameterService getter
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// ProjectService getter
        /// </summary>
        public IProjectService ProjectService { get; private set; }


        #endregion

        #region Property changed event args

        /// <summary>
        /// change notification for output number updated
        /// </summary>
        static readonly PropertyChangedEventArgs outputNumberEventArgs = ObservableHelper.CreateArgs<PulseLengthViewModel>(x => x.OutputNumber);

        /// <summary>
        /// change notification for output isPulseLengthEnabled updated
        /// </summary>
        static readonly PropertyChangedEventArgs isPulseLengthEnabledEventArgs = ObservableHelper.CreateArgs<PulseLengthViewModel>(x => x.IsPulseLengthEnabled);

        /// <summary>
        /// change notification for output isPulseLengthVisible updated
        /// </summary>
        public static readonly PropertyChangedEventArgs IsPulseLengthVisibleEventArgs = ObservableHelper.CreateArgs<PulseLengthViewModel>(x => x.IsPulseLengthVisible);

        /// <summary>
        /// change notification for output pulse length updated
        /// </summary>
        static readonly PropertyChangedEventArgs pulseLengthEventArgs = ObservableHelper.CreateArgs<PulseLengthViewModel>(x => x.PulseLength);
        #endregion

        #region Fields

        /// <summary>
        /// Backs OutputNumber. It holds either an empty string or a label such as "#2".
        /// </summary>
        string outputNumber;

        /// <summary>
        /// Backs IsPulseLengthEnabled. UpdateIsPulseLengthEnable writes it directly to avoid the
        /// setter's parameter writes.
        /// </summary>
        bool isPulseLengthEnabled;

        bool isPulseLengthVisible;

        IntParameterUpDownEditorViewModel pulseLength;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="outputId">represent Number of the output ( 1 or 2)</param>
        /// <param name="projectService"></param>
        /// <param name="paramService"></param>
        /// <param name="userSettingService"></param>
        /// <param name="msgBoxService"></param>
        public PulseLengthViewModel(int outputId, IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService,
            Cinch.IMessageBoxService msgBoxService, IParametersService TSFparametersService, MainModulePresentation.Service.ILogService logService)
            : base(msgBoxService, logService)
        {
            // The id is validated before any state is set, so an invalid id leaves no half-built
            // object.
            if (outputId != 1 && outputId != 2)
            {
                throw new ArgumentException("output id must be 1 or 2", "ouputId");
            }
            // Each output id maps to a pair of addresses: index 0 is the pulse length and index 1
            // is the delay-off parameter.
            Dictionary<int, int[]> PulseLengthParameterIds = new Dictionary<int, int[]>
            {
                {1, new int[] { (int) ParameterId.PulseLength, (int) ParameterId.DelaysOff } },
                {2, new int[] { (int) ParameterId.PulseLength2, (int) ParameterId.DelaysOff2 } }
            };

            this.OutputId = outputId;
            // For outputId 2 this yields PulseLength2, and the next line yields DelaysOff2.
            this.PulseLengthParameterId = PulseLengthParameterIds[outputId][0]; // Pulse Length parameter  address
            this.DelayOFFParameterId = PulseLengthParameterIds[outputId][1];

            this.ParameterService = paramService;
            this.ProjectService = projectService;

            // The editor is bound to the selected output's pulse-length address. Step = 1 moves it
            // one unit per click.
            this.PulseLength = new IntParameterUpDownEditorViewModel(this.PulseLengthParameterId, MessageBoxService, projectService, paramService, userSettingService,TSFparametersService, logService)
            {
                Step = 1,
            };

            // Output function and detection mode changes can alter visibility, so visibility is
            // recomputed before the enabled state, which reads IsPulseLengthVisible. The output
            // number label is refreshed on every parameter change.
            paramService.ParameterChanged += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(
                    () =>
                    {
                        if (args.Parameter.Address == (int)ParameterId.TypeOfOutput1
                            || args.Parameter.Address == (int)ParameterId.TypeOfOutput2
                            || args.Parameter.Address == (int)ParameterId.SensorMode
                            || args.Parameter.Address == (int)ParameterId.SensorMode2)
                        {
                            this.ManagePanelVisibilityMode();
                            this.UpdateIsPulseLengthEnable(updateProperty: false);
                        }
                        else if (args.Parameter.Address == this.PulseLengthParameterId)
                        {
                            // A change to the pulse-length value re-evaluates only the enabled
                            // state, because visibility depends on outputs and modes, not on this
                            // value.
                            this.UpdateIsPulseLengthEnable(updateProperty: false);
                        }

                        this.ManagePanelOutputNumber();
                    },
                    DispatcherPriority.Normal);
            };

            projectService.SensorSelected += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(
                    () =>
                    {
                        // A null sensor is ignored, so all three panel states keep their previous
                        // values.
                        if (args.Sensor != null)
                        {
                            // Visibility is computed before UpdateIsPulseLengthEnable, which reads
                            // IsPulseLengthVisible. The label is refreshed last.
                            this.ManagePanelVisibilityMode();
                            this.UpdateIsPulseLengthEnable(updateProperty: false);
                            this.ManagePanelOutputNumber();
                        }
                    },
                    DispatcherPriority.Normal);
            };

            // The reset command can always execute. Its action is guarded by ParameterExists.
            this.pulseLengthByDefault = new SimpleCommand<object, object>(x => this.CanExecutePulseLengthByDefaultCommand, x => this.ExecutePulseLengthByDefaultCommand());
        }

        #endregion

        #region Methods

        ///<summary>
        ///Update IsPulseLengthEnabled, IsPulseLengthVisible following sensor configuration
        ///</summary>
        private void ManagePanelVisibilityMode()
        {
            // Without a current sensor, IsPulseLengthVisible is left unchanged.
            if (this.ProjectService.HasCurrentSensor)
            {
                if (this.OutputId == 1)
                {
                    // Output 1 reads Outputs[0]. An analog output has no pulse length, so the
                    // panel is hidden.
                    if (this.ProjectService.CurrentProject.CurrentSensor.Outputs[this.OutputId - 1] is AnalogOutput)
                    {
                        this.IsPulseLengthVisible = false;
                    }
                    else
                    {
                        // For a non-analog output 1, the panel is shown unless the first detection
                        // mode is Reflex.
                        this.IsPulseLengthVisible = (ParameterService.GetCurrentSensorMode() != SensorDetectionMode.Reflex);
                    }
                }
                else if (this.OutputId == 2)
                {
                    // Output 2 exists only on dual-output sensors. A single-output sensor always
                    // hides this panel.
                    if (this.ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                    {
                        if (this.ProjectService.CurrentProject.CurrentSensor.Outputs[this.OutputId - 1] is AnalogOutput)
                        {
                            this.IsPulseLengthVisible = false;
                        }
                        else
                        {
                            // For a non-analog second output, the panel is shown unless the second
                            // detection mode is Complementary.
                            this.IsPulseLengthVisible = (ParameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary) && (ParameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary);
                        }
                    }
                    else
                    {
                        this.IsPulseLengthVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Method to Update IsPulseLengthEnabled panel
        /// </summary>
        private void UpdateIsPulseLengthEnable(bool updateProperty = true)
        {
            // Output 2 on a single-output sensor returns without touching the enabled state. This
            // also means UpdateIsPulseLengthEnable expects CurrentProject and CurrentSensor to be
            // set.
            if (this.OutputId == 2 && !this.ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
            {
                return;
            }

            // While the panel is hidden, the enabled flag keeps its last value.
            if (this.IsPulseLengthVisible)
            {
				string defaultValue2 = ParameterService.ReadParameterDefaultValue(this.PulseLengthParameterId);
                // Pulse length counts as on whenever the editor's value differs from the
                // parameter's default. A value equal to the default gives false.
                bool isEnabled = (defaultValue2 != PulseLength.Value);

                // The setter path would also call ApplyDefaultValue or ApplyMinValue. Answering a
                // parameter change by writing parameters again is what the else branch avoids.
                if (updateProperty)
                {
                    this.IsPulseLengthEnabled = isEnabled;
                }
                else
                {
                    // Writing the field and notifying by hand refreshes the binding without
                    // running the setter's parameter writes.
                    this.isPulseLengthEnabled = isEnabled;
                    this.NotifyPropertyChanged(isPulseLengthEnabledEventArgs);
                }
            }
        }

        /// <summary>
        /// Method to Manage output number panel
        /// </summary>
        private void ManagePanelOutputNumber()
        {
            // Get number property        
            var dico = new Dictionary<OutputType, Action>
            {
                { OutputType.Analog, () => { this.OutputNumber = string.Empty; }},
                { OutputType.Discrete,   () => { this.OutputNumber = string.Empty; } },
                { OutputType.DiscreteAndDiscrete, () => { this.OutputNumber = $"#{this.OutputId}"; } },
                { OutputType.AnalogAndDiscrete, () => { this.OutputNumber = $"#{this.OutputId}"; } },
                { OutputType.CAN_J1939, () => { this.OutputNumber = string.Empty; } }
            };

            // The current sensor's TypeOfOutput selects the action. For example,
            // DiscreteAndDiscrete with OutputId 2 sets "#2".
            dico[this.ProjectService.CurrentProject.CurrentSensor.TypeOfOutput]();

            // A dual-output sensor in Complementary mode clears the label even after the table set
            // "#1" or "#2".
            if (this.ProjectService.CurrentProject.CurrentSensor.HasDualOutput && ParameterService.GetCurrentSensorMode2() == SensorDetectionMode2.Complementary)
            {
                this.OutputNumber = string.Empty;
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// gets and sets the Output number
        /// </summary> 
        public string OutputNumber
        {
            get
            {
                return this.outputNumber;
            }

            set
            {
                // Equal strings return early, so the unconditional refresh on every parameter
                // change only notifies when the label actually changes.
                if (this.outputNumber == value)
                {
                    return;
                }

                this.outputNumber = value;
                this.NotifyPropertyChanged(outputNumberEventArgs);
            }
        }

        /// <summary>
        /// gets and sets if isPulseLengthEnabled
        /// </summary>
        public bool IsPulseLengthEnabled
        {
            get
            {
                return this.isPulseLengthEnabled;
            }

            set
            {
                // Setting the current value again returns before any parameter write.
                if (this.isPulseLengthEnabled == value)
                {
                    return;
                }

                this.isPulseLengthEnabled = value;
                // Bindings are notified before the parameter writes below.
                this.NotifyPropertyChanged(isPulseLengthEnabledEventArgs);
            
                // Turning pulse length off resets the pulse-length parameter to its default. By
                // the rule in UpdateIsPulseLengthEnable, a value equal to the default means off.
                if(value == false )
                {
                    ParameterService.ApplyDefaultValue(PulseLengthParameterId);
                }                
                else
                {
                    // Turning it on sets the pulse length to its minimum and resets delay-off to
                    // its default. The pulse-length value then stays on only while that minimum
                    // differs from the default.
                    ParameterService.ApplyMinValue(PulseLengthParameterId);
                    ParameterService.ApplyDefaultValue(DelayOFFParameterId);
                }
        
            }
        }

        /// <summary>
        /// gets and sets is isPulseLengthEnabled
        /// </summary>
        public bool IsPulseLengthVisible
        {
            get
            {
                return this.isPulseLengthVisible;
            }

            set
            {
                // Visibility notifies only on a change. ManagePanelVisibilityMode runs on every
                // relevant parameter change and sensor selection.
                if (this.isPulseLengthVisible == value)
                {
                    return;
                }

                this.isPulseLengthVisible = value;
                this.NotifyPropertyChanged(IsPulseLengthVisibleEventArgs);
            }
        }

        /// <summary>
        /// gets and sets pulse Length 
        /// </summary>
        public IntParameterUpDownEditorViewModel PulseLength
        {
            get
            {
                return this.pulseLength;
            }
            set
            {
                // Replacing the editor with the same instance is ignored.
                if (this.pulseLength == value)
                {
                    return;
                }

                this.pulseLength = value;
                this.NotifyPropertyChanged(pulseLengthEventArgs);
            }
        }

        #endregion

        #region Commands
        /// <summary>
        /// Backs PulseLengthByDefault. It is created once in the constructor.
        /// </summary>
        private SimpleCommand<object, object> pulseLengthByDefault;
        public SimpleCommand<object, object> PulseLengthByDefault
        {
            get { return this.pulseLengthByDefault; }
        }
        /// <summary>
        /// Always true, so the bound control never disables itself through this command.
        /// </summary>
        private bool CanExecutePulseLengthByDefaultCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Restoring the default makes the value equal to the default. On the next refresh,
        /// UpdateIsPulseLengthEnable then reports pulse length as off.
        /// </summary>
        private void ExecutePulseLengthByDefaultCommand()
        {
            // Nothing is written when the current sensor does not define this output's
            // pulse-length parameter.
            if (this.ParameterService.ParameterExists(PulseLengthParameterId))
            {
                this.ParameterService.ApplyDefaultValue(PulseLengthParameterId);
            }
        }

        #endregion
    }    
}
