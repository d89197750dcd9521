/*
 * Presents a sensor's echo-loss settings: a limit editor plus state selectors for output 1 and, on
 * dual-output sensors, output 2. Each state setter writes its value to the device through the
 * parameter service, and UpdateCurrentEcholossStateLabel reads the parameters back into those same
 * setters. The ParameterChanged and SensorSelected handlers queue their work on the UI dispatcher
 * and act only while a sensor is current. They switch panel visibility, the second-output row and
 * the analog or discrete choice for output 1. Hiding the panel, a sensor-mode change and the
 * EcholossByDefault command all restore parameter defaults and then read the states back.
 */
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.OutputSettings
{
    [CLSCompliant(false)]
    public class EcholossViewModel : ViewModelBase
    {
        /// <summary>
        /// The three parameter ids are set once in the constructor; the limit id is also handed to
        /// the limit editor there.
        /// </summary>
        public int EcholossLimitParameterId { get; private set; }
        public int EcholossStateO1ParameterId { get; private set; }
        public int EcholossStateO2ParameterId { get; private set; }

        /// <summary>
        /// Output 1 has both an analog and a discrete backing field, but both map to the one
        /// EcholossStateO1ParameterId; ShowAnalogStateO1 decides which one the view uses.
        /// </summary>
        private AnalogEcholossState currentAnalogEcholossStateO1;
        private DiscreteEcholossState currentDiscreteEcholossStateO1;
        private DiscreteEcholossState currentDiscreteEcholossStateO2;
        private EcholossLimitEditorViewModel echolossLimit;
        private bool isEcholossVisible;
        private OutputType? currentSensorType;
        private bool showAnalogStateO1;
        private bool displayRowO2;

        public IParameterService ParameterService { get; private set; }

        public IProjectService ProjectService { get; private set; }


        public EcholossViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService,
            IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            EcholossLimitParameterId = ParameterId.EcholossLimit;

            EcholossStateO1ParameterId = ParameterId.EcholossState;

            EcholossStateO2ParameterId = ParameterId.EcholossState2;

            ParameterService = paramService;
            ProjectService = projectService;

            // The limit editor moves in steps of 1.
            EcholossLimit = new EcholossLimitEditorViewModel(EcholossLimitParameterId, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
            {
                Step = 1
            };

            // Parameter changes may arrive off the UI thread, so all handling is marshalled
            // through the dispatcher and skipped while no sensor is current.
            paramService.ParameterChanged += (sender, args) =>
                {
                    // InvokeAsync returns at once, so HasCurrentSensor is checked when the queued
                    // work runs on the UI thread, not when the event was raised.
                    UIDispatcherHelper.InvokeAsync(() =>
                                                    {
                                                        if (projectService.HasCurrentSensor)
                                                        {      

                                                            // A change of parameter 67 can hide the panel, and
                                                            // the defaults are then restored even if visibility
                                                            // did not change.
                                                            if (args.Parameter.Address == ParameterId.SensorMode)
                                                            {
                                                                ManagePanelVisibilityMode();

                                                                ExecuteEcholossByDefaultCommand();
                                                            }

                                                            // This check is independent of the one above, so one
                                                            // event runs at most one of the three branches but
                                                            // is tested against all of them.
                                                            if (args.Parameter.Address == ParameterId.SensorMode2)
                                                            {
                                                                // The second output row is hidden in PLC teach-in
                                                                // mode.
                                                                DisplayRowO2 = (paramService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary);
                                                            }

                                                            // A state written elsewhere is read back so the
                                                            // selectors match the device.
                                                            if (args.Parameter.Address == EcholossStateO1ParameterId || 
                                                                args.Parameter.Address == EcholossStateO2ParameterId)
                                                            {
                                                                // If the device value equals what a setter just
                                                                // stored, that setter's early return makes the
                                                                // read-back a no-op, so a change this view model
                                                                // wrote itself is not written again.
                                                                UpdateCurrentEcholossStateLabel();
                                                            }
                                                        }
                                                    }, DispatcherPriority.Normal);
                };

            // Choosing a sensor resets the second row, the output type, the visibility and the
            // state selectors in one queued step.
            projectService.SensorSelected += (sender, args) =>
                {
                    UIDispatcherHelper.InvokeAsync(() =>
                                                    {
                                                        // A null sensor or no current sensor leaves the
                                                        // screen as it was.
                                                        if (args.Sensor != null && projectService.HasCurrentSensor)
                                                        {
                                                            // Worked case: a dual-output sensor whose mode 2 is
                                                            // anything but Complementary shows row 2; a
                                                            // dual-output sensor in Complementary mode and any
                                                            // single-output sensor hide it.
                                                            if(args.Sensor.HasDualOutput)
                                                            {
                                                                DisplayRowO2 = (paramService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary);
                                                            }
                                                            else
                                                            {
                                                                DisplayRowO2 = false;
                                                            }

                                                            // CurrentSensorType is nullable, so it stays null
                                                            // until the first sensor is selected.
                                                            CurrentSensorType = args.Sensor.TypeOfOutput;

                                                            // Selecting a sensor shows the panel unless the
                                                            // mode is barrier-check; the stored echo-loss
                                                            // values are left as they are.
                                                            isEcholossVisible = ParameterService.GetCurrentSensorMode() != SensorDetectionMode.Reflex;
                                                            // The field was assigned directly above, bypassing
                                                            // the setter and its default reset, so the change is
                                                            // announced here by hand.
                                                            NotifyPropertyChanged(isEcholossVisibleEventArgs);
                                                            UpdateCurrentEcholossStateLabel();
                                                        }
                                                    }, DispatcherPriority.Normal);
                };

            // The command is built once here and stored in the backing field behind the
            // EcholossByDefault property.
            this.echolossByDefault = new SimpleCommand<Object, Object>(x => CanExecuteEcholossByDefaultCommand, x => ExecuteEcholossByDefaultCommand());
        }



        /// <summary>
        /// Hides the panel in barrier-check mode; the IsEcholossVisible setter then restores the
        /// defaults.
        /// </summary>
        private void ManagePanelVisibilityMode()
        {
            // Without a current sensor the mode cannot be read, so visibility keeps its old value.
            if (ProjectService.HasCurrentSensor)
            {
                // Only a change from true to false triggers the default reset in the setter; a
                // change from false to true only raises the notification.
                IsEcholossVisible = ParameterService.GetCurrentSensorMode() != SensorDetectionMode.Reflex;
            }
        }

        /// <summary>
        /// Output 1 shows either the analog or the discrete state list, depending on the type of
        /// its first output. The raw values are parsed as integers and cast to the enums, so a
        /// value that is not a number throws. Output 2 is read only for dual-output sensors.
        /// </summary>
        private void UpdateCurrentEcholossStateLabel()
        {

            // The choice depends on the runtime type of the first output, so the current sensor
            // must have at least one output.
            if (ProjectService.CurrentProject.CurrentSensor.Outputs[0] is AnalogOutput)
            {
                ShowAnalogStateO1 = true;
                // int.Parse throws on text that is not a number. A number with no matching enum
                // member is still cast, and the setter then writes it back as stored.
                CurrentAnalogEcholossStateO1 = (AnalogEcholossState)int.Parse(ParameterService.ReadParameter(EcholossStateO1ParameterId));
            }
            else
            {
                ShowAnalogStateO1 = false;
                CurrentDiscreteEcholossStateO1 = (DiscreteEcholossState) int.Parse(ParameterService.ReadParameter(EcholossStateO1ParameterId)); 
            }


            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
            {
                // On single-output sensors the output 2 field keeps whatever value it held before.
                CurrentDiscreteEcholossStateO2 = (DiscreteEcholossState)int.Parse(ParameterService.ReadParameter(EcholossStateO2ParameterId));
            }

        }

        public AnalogEcholossState CurrentAnalogEcholossStateO1
        {
            get { return currentAnalogEcholossStateO1; }
            // Each state setter writes straight to the device, so assigning a value read from the
            // device writes it back, unless it equals the stored field, which the early return
            // skips.
            set
            {
                // Worked case: the field holds 0 and the device reads "2", so the setter stores 2,
                // notifies, and writes "2" back to the device; a second read of "2" stops at this
                // return.
                if (currentAnalogEcholossStateO1 == value)
                {
                    return;
                }

                currentAnalogEcholossStateO1 = value;
                this.NotifyPropertyChanged(currentAnalogEcholossStateO1EventArgs);

                // The enum is written as its integer text, the same form
                // UpdateCurrentEcholossStateLabel parses when it reads the value back.
                ParameterService.WriteParameter(EcholossStateO1ParameterId, ((int)value).ToString());
            }
        }

        public DiscreteEcholossState CurrentDiscreteEcholossStateO1
        {
            get { return currentDiscreteEcholossStateO1; }
            set
            {
                if (currentDiscreteEcholossStateO1 == value)
                {
                    return;
                }

                currentDiscreteEcholossStateO1 = value;
                this.NotifyPropertyChanged(currentDiscreteEcholossStateO1EventArgs);

                // This writes the same parameter as the analog setter, so the last of the two
                // assigned decides the device value.
                ParameterService.WriteParameter(EcholossStateO1ParameterId, ((int) value).ToString());
            }
        }

        public DiscreteEcholossState CurrentDiscreteEcholossStateO2
        {
            get { return currentDiscreteEcholossStateO2; }
            set
            {
                if (currentDiscreteEcholossStateO2 == value)
                {
                    return;
                }

                currentDiscreteEcholossStateO2 = value;
                this.NotifyPropertyChanged(currentDiscreteEcholossStateO2EventArgs);

                // Output 2 has only a discrete form; there is no analog counterpart.
                ParameterService.WriteParameter(EcholossStateO2ParameterId, ((int)value).ToString());
            }
        }

        /// <summary>
        /// A new list is built on every get.
        /// </summary>
        public List<AnalogEcholossState> AnalogEcholossStateList
        {
            // Enum.GetValues returns the members sorted by their unsigned underlying value, which
            // sets the order of the list in the view.
            get { return Enum.GetValues(typeof(AnalogEcholossState)).Cast<AnalogEcholossState>().ToList(); }
        }

        public List<DiscreteEcholossState> DiscreteEcholossStateList
        {
            // Like the analog list, a new list is built on every read.
            get { return Enum.GetValues(typeof(DiscreteEcholossState)).Cast<DiscreteEcholossState>().ToList(); }
        }

        /// <summary>
        /// In the code here only the constructor assigns this property; the check compares
        /// references.
        /// </summary>
        public EcholossLimitEditorViewModel EcholossLimit
        {
            get { return echolossLimit; }
            set
            {
                if (echolossLimit == value)
                {
                    return;
                }

                echolossLimit = value;
                this.NotifyPropertyChanged(echolossLimitEventArgs);
               
            }
        }



        public bool IsEcholossVisible
        {
            get { return isEcholossVisible; }
            // Hiding the panel also restores the echo-loss defaults, so hidden settings do not
            // keep edited values.
            set
            {
                // Because of this return, setting false while the panel is already hidden does not
                // reset again; the sensor-mode handler calls the reset itself for that case.
                if (isEcholossVisible == value)
                {
                    return;
                }

                isEcholossVisible = value;

                // The defaults are restored before the change is notified, so listeners see the
                // reset state.
                if (!value)
                {
                    // The reset also reads the states back into the selectors, so their
                    // notifications come before the one for visibility.
                    ExecuteEcholossByDefaultCommand();
                }

                this.NotifyPropertyChanged(isEcholossVisibleEventArgs);
            }
        }

        public OutputType? CurrentSensorType
        {
            get { return currentSensorType; }
            set
            {
                if (currentSensorType == value)
                {
                    return;
                }

                currentSensorType = value;
                this.NotifyPropertyChanged(currentSensorTypeEventArgs);
            }
        }

        public bool ShowAnalogStateO1
        {
            get { return showAnalogStateO1; }
            set
            {
                if (showAnalogStateO1 == value)
                {
                    return;
                }

                showAnalogStateO1 = value;
                this.NotifyPropertyChanged(showAnalogStateO1EventArgs);
            }
        }
        /// <summary>
        /// Set from the sensor-mode-2 handler and on sensor selection; it is true only for
        /// dual-output sensors whose mode 2 is not Complementary.
        /// </summary>
        public bool DisplayRowO2
        {
            get { return displayRowO2; }
            set
            {
                if (displayRowO2 == value)
                {
                    return;
                }

                displayRowO2 = value;
                this.NotifyPropertyChanged(displayRowO2EventArgs);
            }
        }


        #region Commands

        /// <summary>
        /// Gets the Echoloss By Default Command Command.
        /// </summary>
        public SimpleCommand<Object, Object> EcholossByDefault
        {
            get { return this.echolossByDefault; }
        }

        #endregion //Commands

        #region Event Args

        /// <summary>
        /// The argument objects are built once per type and reused on every notification, so each
        /// change does not evaluate the expression again.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs currentAnalogEcholossStateO1EventArgs = ObservableHelper.CreateArgs<EcholossViewModel>(x => x.CurrentAnalogEcholossStateO1);
        private static readonly System.ComponentModel.PropertyChangedEventArgs currentDiscreteEcholossStateO1EventArgs = ObservableHelper.CreateArgs<EcholossViewModel>(x => x.CurrentDiscreteEcholossStateO1);
        private static readonly System.ComponentModel.PropertyChangedEventArgs currentDiscreteEcholossStateO2EventArgs = ObservableHelper.CreateArgs<EcholossViewModel>(x => x.CurrentDiscreteEcholossStateO2);
        private static readonly System.ComponentModel.PropertyChangedEventArgs echolossLimitEventArgs = ObservableHelper.CreateArgs<EcholossViewModel>(x => x.EcholossLimit);
        /// <summary>
        /// This one is public and is also raised by hand in the sensor-selection handler, where the
        /// visibility field is set without its setter.
        /// </summary>
        public static readonly System.ComponentModel.PropertyChangedEventArgs isEcholossVisibleEventArgs = ObservableHelper.CreateArgs<EcholossViewModel>(x => x.IsEcholossVisible);
        private static readonly System.ComponentModel.PropertyChangedEventArgs currentSensorTypeEventArgs = ObservableHelper.CreateArgs<EcholossViewModel>(x => x.CurrentSensorType);
        private static readonly System.ComponentModel.PropertyChangedEventArgs showAnalogStateO1EventArgs = ObservableHelper.CreateArgs<EcholossViewModel>(x => x.ShowAnalogStateO1);
        private static readonly System.ComponentModel.PropertyChangedEventArgs displayRowO2EventArgs = ObservableHelper.CreateArgs<EcholossViewModel>(x => x.DisplayRowO2);
        #endregion //Event Args

        #region ICommands Handlers

        /// <summary>
        /// Assigned once in the constructor; the property above only returns it.
        /// </summary>
        private Cinch.SimpleCommand<Object, Object> echolossByDefault;

        /// <summary>
        /// Method to check whether the Echoloss By Default Command command can be executed.
        /// </summary>
        private Boolean CanExecuteEcholossByDefaultCommand
        {
            // Always true, so controls bound to the command are never disabled.
            get { return true; }
        }

        /// <summary>
        /// Method to invoke when the Echoloss By Default Command command is executed.
        /// </summary>
        private void ExecuteEcholossByDefaultCommand()
        {
            // Each id is checked for existence first, so a sensor that lacks one of the three
            // parameters skips it and still resets the others.
            if (this.ParameterService.ParameterExists(EcholossLimitParameterId))
            {
                this.ParameterService.ApplyDefaultValue(EcholossLimitParameterId);
            }

            if (this.ParameterService.ParameterExists(EcholossStateO1ParameterId))
            {
                this.ParameterService.ApplyDefaultValue(EcholossStateO1ParameterId);
            }

            // The output 2 default is applied whenever the parameter exists, even though output 2
            // is only read back for dual-output sensors.
            if (this.ParameterService.ParameterExists(EcholossStateO2ParameterId))
            {
                this.ParameterService.ApplyDefaultValue(EcholossStateO2ParameterId);
            }

            // Reading back after the defaults lets the selectors show the new device values; this
            // call itself needs a current sensor that has a first output.
            UpdateCurrentEcholossStateLabel();
        }

        #endregion //ICommands Handlers
    }
}
