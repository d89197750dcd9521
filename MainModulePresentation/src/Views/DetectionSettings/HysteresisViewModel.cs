/*
 * Decides whether the hysteresis settings panel is shown and which output it refers to, and offers
 * a command that resets the hysteresis parameters to their defaults. Two HysteresisEditorViewModel
 * instances edit the values, one for the near side and one for the far side, and each is given the
 * addresses for both outputs. UpdateState does the main work. It runs when a sensor is selected or
 * either sensor mode parameter changes, reads the sensor's discrete outputs and current modes, and
 * sets ShowHysteresisPanel, OutputNumber and IsShowHysteresis. When the panel ends up hidden, it
 * also applies default values to the hysteresis parameters.
 */
using System.ComponentModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using Cinch;
using System;
using System.Linq;
using MainModulePresentation.Helper;
using System.Windows.Threading;
using ALVATRO.ToolPattern.Parameters;
using MainModulePresentation.Service;

namespace MainModulePresentation.Views.DetectionSettings
{
    [CLSCompliant(false)]
    public class HysteresisViewModel : ViewModel.ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Parameters to display HysteresisNearFar.
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        #endregion

        #region Properties

        /// <summary>
        /// Address of near hysteresis parameter.
        /// </summary>
        public int HysteresisNearParam { get; private set; }

        /// <summary>
        /// Address of second near hysteresis parameter.
        /// </summary>
        public int HysteresisNear2Param { get; private set; }

        /// <summary>
        /// Address of far hysteresis parameter.
        /// </summary>
        public int HysteresisFarParam { get; private set; }

        /// <summary>
        /// Address of second far hysteresis parameter.
        /// </summary>
        public int HysteresisFar2Param { get; private set; }

        #endregion
        #region Constructors

        /// <summary>
        /// Stores the four parameter addresses, creates the near and far editors, subscribes to
        /// sensor selection and parameter changes, and builds the reset command. The event lambdas
        /// capture paramService and projectService directly, so they use the services passed in
        /// here rather than the ParameterService property.
        /// </summary>
        public HysteresisViewModel(Cinch.IMessageBoxService msgBoxService, 
            MainModulePresentation.Views.Graph.GraphViewModel graphViewModel, 
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IParametersService TSFparametersService,
            ILogService logService)
            : base(msgBoxService, logService)
        {
            // The addresses are kept in properties so that UpdateState and the reset command use
            // the same four values that the editors were built with.
            HysteresisNearParam = ParameterId.HysteresisNear;
            HysteresisNear2Param = ParameterId.HysteresisNear2;
            HysteresisFarParam = ParameterId.HysteresisFar;
            HysteresisFar2Param = ParameterId.HysteresisFar2;

            // The near editor takes the output 1 and output 2 addresses for near hysteresis; the
            // far editor below follows the same pattern with Far, Far2 and BackgroundLimit.
            HysteresisNear = new HysteresisEditorViewModel(HysteresisNearParam, HysteresisNear2Param, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            HysteresisNear.AssociatedParameters.Add(ParameterId.Near); //threshold
            HysteresisNear.AssociatedParameters.Add(ParameterId.Near2); //threshold2
            HysteresisNear.AssociatedParameters.Add(ParameterId.ForegroundLimit); //offset distance to display hysteresis in the graph

            HysteresisFar = new HysteresisEditorViewModel(HysteresisFarParam, HysteresisFar2Param, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            HysteresisFar.AssociatedParameters.Add(ParameterId.Far);
            HysteresisFar.AssociatedParameters.Add(ParameterId.Far2);
            HysteresisFar.AssociatedParameters.Add(ParameterId.BackgroundLimit);

            ParameterService = paramService;

            // Uses the sensor carried in the event arguments, whereas the parameter handler below
            // reads projectService.CurrentProject.CurrentSensor.
            projectService.SensorSelected += (sender, args) => UpdateState(paramService, args.Sensor);
            paramService.ParameterChanged += (sender, args) =>
            {
                // Mode changes are only acted on while a sensor is current; without one the
                // handler does nothing, and changes to any address other than the two sensor modes
                // are ignored.
                if (projectService.HasCurrentSensor)
                {
                    if (args.Parameter.Address == ParameterId.SensorMode || args.Parameter.Address == ParameterId.SensorMode2)
                    {
                        UpdateState(paramService, projectService.CurrentProject.CurrentSensor);
                    }
                }
            };

            hysteresisByDefault = new SimpleCommand<Object, Object>(x => CanExecuteHysteresisByDefaultCommand, x => ExecuteHysteresisByDefaultCommand());
        }

        #endregion

        #region Private methods

        /// <summary>
        /// All checks run inside the delegate handed to UIDispatcherHelper.InvokeAsync at
        /// DispatcherPriority.Normal, so the visibility, the output label and the default resets
        /// are applied together in one callback. The sensor modes are read from paramService when
        /// that delegate runs, not when the triggering event fired.
        /// </summary>
        private void UpdateState(IParameterService paramService, Sensor sensor)
        {
            // Block UI thread for showing panel to avoid a flickering effect.
            UIDispatcherHelper.InvokeAsync(new Action(() =>
            {
                // Dual-output sensors branch on how many of their outputs are DiscreteOutput:
                // exactly two, none, or any other count.
                if (sensor.HasDualOutput)
                {
                    // A dual output sensor is likely to have two hysteresis if at least one output is a discrete one.

                    var discreteOutputs = sensor.Outputs.OfType<DiscreteOutput>();

                    if (discreteOutputs.Count() == 2)
                    {
                        // Tallux sensors have two separate discrete outputs.

                        var normalMode = paramService.GetCurrentSensorMode();
                        var secondMode = paramService.GetCurrentSensorMode2();

                        // The panel shows when either output is in hysteresis mode. When neither
                        // is, the panel hides, and in this branch OutputNumber keeps whatever
                        // value it had before.
                        ShowHysteresisPanel = normalMode == SensorDetectionMode.Hysteresis || secondMode == SensorDetectionMode2.Hysteresis;

                        if (ShowHysteresisPanel == true)
                        {
                            // No output label is shown when output 1 is in Hysteresis and output 2
                            // is in Hysteresis or Complementary. Example: mode Hysteresis with
                            // mode2 Complementary gives an empty label, while mode not Hysteresis
                            // with mode2 Hysteresis falls through to "#2".
                            if (normalMode == SensorDetectionMode.Hysteresis && (secondMode == SensorDetectionMode2.Hysteresis || secondMode == SensorDetectionMode2.Complementary))
                            {
                                OutputNumber = String.Empty;
                            }
                            else
                            {
                                if (normalMode == SensorDetectionMode.Hysteresis)
                                {
                                    OutputNumber = "#1";
                                }
                                else
                                {
                                    OutputNumber = "#2";
                                }
                            }
                        }
                    }
                    else if (!discreteOutputs.Any())
                    {
                        // A dual-output sensor with no discrete output has nothing to show, so the
                        // panel is hidden and the label is cleared.
                        ShowHysteresisPanel = false;
                        OutputNumber = String.Empty;
                    }
                    else
                    {
                        // With MF first output can either be discrete or analog (not both).

                        switch (discreteOutputs.First().Index)
                        {
                            // The index of the first discrete output selects which mode parameter
                            // to check. An index other than 1 or 2 leaves ShowHysteresisPanel at
                            // its previous value.
                            case 1: // Normal OUT signal
                                ShowHysteresisPanel = paramService.GetCurrentSensorMode() == SensorDetectionMode.Hysteresis;
                                break;
                            case 2: // Second OUT signal
                                ShowHysteresisPanel = paramService.GetCurrentSensorMode2() == SensorDetectionMode2.Hysteresis;
                                break;
                        }

                        // The label reuses that output's index; for example, index 2 with mode2
                        // Hysteresis gives "#2", and a hidden panel gives an empty string.
                        OutputNumber = ShowHysteresisPanel == true ? String.Format("#{0}", discreteOutputs.First().Index) : String.Empty;
                    }

                }
                else
                {
                    // For a single-output sensor the panel shows only when the sensor is non-null,
                    // has at least one discrete output, and its mode is Hysteresis. No output
                    // label is used in this case.
                    ShowHysteresisPanel = sensor != null && sensor.Outputs.Any(x => x is DiscreteOutput) &&
                        paramService.GetCurrentSensorMode() == SensorDetectionMode.Hysteresis;
                    OutputNumber = String.Empty;
                }

                // Every update resets IsShowHysteresis to false; if it was true, this also sends
                // SHOW_HYSTERESIS false through the mediator.
                IsShowHysteresis = false;

                // #61756 step2
                // apply default value when show hysterisis = false
                if (!ShowHysteresisPanel && paramService.ParameterExists(HysteresisNearParam) && paramService.ParameterExists(HysteresisFarParam))
                {
                    // Defaults are written only when the panel is hidden and both output-1
                    // parameters, near and far, exist; if either is missing, nothing is reset. The
                    // output-2 pair is reset only for dual-output sensors where both of those
                    // parameters exist too.
                    paramService.ApplyDefaultValue(HysteresisNearParam);
                    paramService.ApplyDefaultValue(HysteresisFarParam);

                    if (sensor.HasDualOutput && paramService.ParameterExists(HysteresisNear2Param) && paramService.ParameterExists(HysteresisFar2Param))
                    {
                        paramService.ApplyDefaultValue(HysteresisNear2Param);
                        paramService.ApplyDefaultValue(HysteresisFar2Param);
                    }
                }
            }), DispatcherPriority.Normal);
        }

        #endregion

        #region Properties


        //Controls
        static readonly PropertyChangedEventArgs showHysteresisPanelEventArgs = ObservableHelper.CreateArgs<HysteresisViewModel>(x => x.ShowHysteresisPanel);
        bool showHysteresisPanel;
        /// <summary>
        /// Bound to panel visibility. The setter raises PropertyChanged only on a real change, so
        /// repeated UpdateState runs that reach the same result send no notification.
        /// </summary>
        public bool ShowHysteresisPanel
        {
            get { return showHysteresisPanel; }
            set
            {
                if (showHysteresisPanel == value)
                    return;

                showHysteresisPanel = value;
                NotifyPropertyChanged(showHysteresisPanelEventArgs);
            }
        }


        static readonly PropertyChangedEventArgs isShowHysteresisEventArgs = ObservableHelper.CreateArgs<HysteresisViewModel>(x => x.IsShowHysteresis);
        bool isShowHysteresis;
        /// <summary>
        /// Unlike the other properties, a change here is also broadcast through Mediator.Instance
        /// as the SHOW_HYSTERESIS message carrying the new value, after PropertyChanged is raised.
        /// An unchanged value sends neither.
        /// </summary>
        public bool IsShowHysteresis
        {
            get { return isShowHysteresis; }
            set
            {
                if (isShowHysteresis == value)
                    return;

                isShowHysteresis = value;
                NotifyPropertyChanged(isShowHysteresisEventArgs);

                Mediator.Instance.NotifyColleagues("SHOW_HYSTERESIS", value);
            }
        }

        static readonly PropertyChangedEventArgs hysteresisNearEventArgs = ObservableHelper.CreateArgs<HysteresisViewModel>(x => x.HysteresisNear);
        HysteresisEditorViewModel hysteresisNear;
        public HysteresisEditorViewModel HysteresisNear
        {
            get { return hysteresisNear; }
            set
            {
                if (hysteresisNear == value)
                    return;

                hysteresisNear = value;
                NotifyPropertyChanged(hysteresisNearEventArgs);
            }
        }


        static readonly PropertyChangedEventArgs hysteresisFarEventArgs = ObservableHelper.CreateArgs<HysteresisViewModel>(x => x.HysteresisFar);
        HysteresisEditorViewModel hysteresisFar;
        public HysteresisEditorViewModel HysteresisFar
        {
            get { return hysteresisFar; }
            set
            {
                if (hysteresisFar == value)
                    return;

                hysteresisFar = value;
                NotifyPropertyChanged(hysteresisFarEventArgs);
            }
        }

        static readonly PropertyChangedEventArgs outputNumberEventArgs = ObservableHelper.CreateArgs<HysteresisViewModel>(x => x.OutputNumber);
        string outputNumber;
        /// <summary>
        /// Text such as "#1" or "#2" naming the output the panel edits, or empty when no single
        /// output is named. It stays null until UpdateState first sets it.
        /// </summary>
        public string OutputNumber
        {
            get { return outputNumber; }
            set
            {
                if (outputNumber == value)
                    return;

                outputNumber = value;
                NotifyPropertyChanged(outputNumberEventArgs);
            }
        }
        #endregion

        #region By default command

        /// <summary>
        /// Created once in the constructor; its CanExecute always returns true, so the command is
        /// always enabled.
        /// </summary>
        private SimpleCommand<Object, Object> hysteresisByDefault;

        /// <summary>
        /// Gets the HysteresisByDefault.
        /// </summary>
        public SimpleCommand<Object, Object> HysteresisByDefault
        {
            get { return this.hysteresisByDefault; }
        }

        /// <summary>
        /// Returns true if HysteresisByDefaultCommand can be executed
        /// </summary>
        private Boolean CanExecuteHysteresisByDefaultCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Executes the HysteresisByDefaultCommand command
        /// </summary>
        private void ExecuteHysteresisByDefaultCommand()
        {
            // Each of the four parameters is checked and reset on its own, regardless of sensor
            // type or panel visibility. A sensor without the output-2 addresses therefore still
            // gets its output-1 values reset, which the hidden-panel reset in UpdateState does not
            // do when a near or far parameter is missing.
            if (ParameterService.ParameterExists(HysteresisNearParam))
            {
                ParameterService.ApplyDefaultValue(HysteresisNearParam);
            }
            if (ParameterService.ParameterExists(HysteresisNear2Param))
            {
                ParameterService.ApplyDefaultValue(HysteresisNear2Param);
            }
            if (ParameterService.ParameterExists(HysteresisFarParam))
            {
                ParameterService.ApplyDefaultValue(HysteresisFarParam);
            }
            if (ParameterService.ParameterExists(HysteresisFar2Param))
            {
                ParameterService.ApplyDefaultValue(HysteresisFar2Param);
            }
        }

        #endregion
    }
}
