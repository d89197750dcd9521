/*
 * Drives the on/off delay panel for one output of the current sensor. Each output id selects three
 * parameter ids (delay on, delay off, pulse length). Two editors wrap the delays, and handlers on
 * ParameterChanged and SensorSelected recompute panel visibility, the enabled flag, the output
 * label and whether delay off may be edited. The panel counts as enabled when either delay differs
 * from its default, and changing the IsDelaysPanelEnabled setter writes default or minimum values
 * back through the parameter service. Internal refreshes write the backing field instead, so
 * recomputing the flag never changes parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows.Threading;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.OutputSettings
{
    /// <summary>
    /// View model for one output's delays panel; the output is fixed to 1 or 2 at construction.
    /// </summary>
    [SuppressMessage("upa_lint", "UPA002: C# interop. Wrapping DataModel entities is not really required.")]
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP0100:AdvancedNamingRules", Justification = "False positive.")]
    [CLSCompliant(false)]
    public class DelaysViewModel : ViewModelBase
    {
        private string outputNumber;
        private bool isDelaysPanelEnabled;
        private bool isDelaysVisible;
        private IntParameterUpDownEditorViewModel delaysOn;
        private IntParameterUpDownEditorViewModel delaysOff;
        /// <summary>
        /// Starts false and stays false until UpdateCanEditDelayOff finds the pulse length
        /// parameter.
        /// </summary>
        private bool canEditDelayOff;
        private SimpleCommand<object, object> delaysByDefault;

        /// <summary>
        /// Gets the id of the output.
        /// </summary>
        public int OutputId { get; private set; }

        /// <summary>
        /// Gets the id of the delay On.
        /// </summary>
        public int DelayOnParameterId { get; private set; }

        /// <summary>
        /// Gets the id of the delay Off.
        /// </summary>
        public int DelayOffParameterId { get; private set; }

        /// <summary>
        /// Gets the id of the pulse length.
        /// </summary>
        public int PulseLengthParameterId { get; private set; }

        /// <summary>
        /// Gets the parameter service.
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// Gets the project service.
        /// </summary>
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelaysViewModel"/> class.
        /// </summary>
        /// <param name="outputId">The id of the output.</param>
        /// <param name="projectService">The ProjectService.</param>
        /// <param name="paramService">The ParameterService.</param>
        /// <param name="userSettingService">The UserSettingService.</param>
        /// <param name="msgBoxService">The Message BoxService.</param>
        /// <param name="TSFparametersService">The ALVATRO.ToolPattern ParametersService.</param>
        /// <param name="logService">The LogService.</param>
        public DelaysViewModel(
            int outputId,
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IMessageBoxService msgBoxService,
            IParametersService TSFparametersService,
            ILogService logService)
            : base(msgBoxService, logService)
        {
            // Only 1 and 2 are accepted; anything else throws before any state is assigned.
            if (!(outputId == 1 || outputId == 2))
            {
                throw new System.ArgumentException("output id must be 1 or 2", "outputId");
            }

            // Index 0 is delay on, 1 is delay off and 2 is pulse length; for example output 2
            // gives DelaysOn2, DelaysOff2 and PulseLength2.
            Dictionary<int, int[]> outputsDelaysDic = new Dictionary<int, int[]>
                                                          {
                                                              { 1, new[] { ParameterId.DelaysOn, ParameterId.DelaysOff, ParameterId.PulseLength } },
                                                              { 2, new[] { ParameterId.DelaysOn2, ParameterId.DelaysOff2, ParameterId.PulseLength2 } }
                                                          };

            OutputId = outputId;
            DelayOnParameterId = outputsDelaysDic[outputId][0];
            DelayOffParameterId = outputsDelaysDic[outputId][1];
            PulseLengthParameterId = outputsDelaysDic[outputId][2];
            ParameterService = paramService;
            ProjectService = projectService;
            // Both delay editors change their value by one per click.
            DelaysOn = new IntParameterUpDownEditorViewModel(DelayOnParameterId, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };

            DelaysOff = new IntParameterUpDownEditorViewModel(DelayOffParameterId, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };

            paramService.ParameterChanged += (sender, args) => UIDispatcherHelper.InvokeAsync(
                () =>
                    {
                        // Rebuilt on every parameter change. The four keys must be distinct,
                        // because the collection initializer calls Add, which throws on a
                        // duplicate key. A sensor mode 2 change re-evaluates visibility, a delay
                        // change re-evaluates the enable flag, and a pulse-length change
                        // re-evaluates whether delay off is editable.
                        Dictionary<int, Action> parameterCalback = new Dictionary<int, Action>()
                        {
                            { ParameterId.SensorMode2, () => { ManagePanelVisibilityMode(); } },
                            { DelayOffParameterId, () => { UpdateIsDelaysEnable(false);  } },
                            { DelayOnParameterId, () => { UpdateIsDelaysEnable(false); } },
                            { PulseLengthParameterId, () => { UpdateCanEditDelayOff(); } }
                        };

                        // Parameters with no entry run no callback but still reach the label
                        // refresh below.
                        if (parameterCalback.ContainsKey(args.Parameter.Address))
                        {
                            parameterCalback[args.Parameter.Address]();
                        }

                        // Runs after every parameter change, matched or not, so the
                        // complementary-mode test inside sees the latest sensor mode 2.
                        ManagePanelOutputNumber();
                    },
                    DispatcherPriority.Normal);

            // Order matters: visibility is set first because UpdateIsDelaysEnable branches on
            // IsDelaysVisible; the label and delay-off editability follow. A null sensor changes
            // nothing.
            projectService.SensorSelected += (sender, args) => UIDispatcherHelper.InvokeAsync(
                () =>
                {
                    if (args.Sensor != null)
                    {
                        ManagePanelVisibilityMode();
                        UpdateIsDelaysEnable(false);
                        ManagePanelOutputNumber();
                        UpdateCanEditDelayOff();
                    }
                },
                DispatcherPriority.Normal);

            // Always executable; the action resets both delays to their defaults.
            delaysByDefault = new SimpleCommand<object, object>(x => CanExecuteDelaysByDefaultCommand, x => ExecuteDelaysByDefaultCommand());
        }

        /// <summary>
        /// Updates the edit status of the delay off.
        /// </summary>
        private void UpdateCanEditDelayOff()
        {
            // Delay off is editable only while pulse length still equals its default; if the
            // default were 0, a pulse length of 50 would make delay off read-only. If the
            // parameter does not exist, the previous value is kept.
            if (ParameterService.ParameterExists(PulseLengthParameterId))
            {
                CanEditDelayOff = ParameterService.ReadParameter(PulseLengthParameterId) == ParameterService.ReadParameterDefaultValue(PulseLengthParameterId);
            }
        }

        /// <summary>
        /// Manages the panel visibility mode.
        /// </summary>
        private void ManagePanelVisibilityMode()
        {
            // Without a current sensor, IsDelaysVisible keeps its last value.
            if (ProjectService.HasCurrentSensor)
            {
                if (OutputId == 1)
                {
                    // Output 1 is shown when the sensor's first output is a DiscreteOutput.
                    IsDelaysVisible = ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput;
                }
                else if (OutputId == 2)
                {
                    // Output 2 needs a dual-output sensor whose sensor mode 2 is not
                    // Complementary; the output's type is not checked here.
                    IsDelaysVisible = ProjectService.CurrentProject.CurrentSensor.HasDualOutput && ParameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary;
                }
            }
        }

        /// <summary>
        /// Updates the status of IsDelaysEnable to true or false if the delays values are not equal to default value.
        /// </summary>
        /// <param name="updateProperty">A value indicating whether to call the notification or not.</param>
        private void UpdateIsDelaysEnable(bool updateProperty = true)
        {
            // Output 2 on a single-output sensor leaves the flag unchanged.
            if (OutputId == 2 && !ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
            {
                return;
            }

            // Both delay parameters must exist; otherwise the flag keeps its previous value.
            if (ParameterService.ParameterExists(DelayOnParameterId) && ParameterService.ParameterExists(DelayOffParameterId))
            {
                // True when either delay differs from its default; for example, delay on at its
                // default and delay off above its default still gives true.
                bool isPanelEnableTempValue = ParameterService.ReadParameterDefaultValue(DelayOnParameterId) != DelaysOn.Value || ParameterService.ReadParameterDefaultValue(DelayOffParameterId) != DelaysOff.Value;

                // Only the visible-with-updateProperty path goes through the setter, which applies
                // defaults or minimum values. Every call in this class passes false, so internal
                // refreshes always take the field-and-notify path.
                if (IsDelaysVisible)
                {
                    if (updateProperty)
                    {
                        IsDelaysPanelEnabled = isPanelEnableTempValue;
                    }
                    else
                    {
                        isDelaysPanelEnabled = isPanelEnableTempValue;
                        NotifyPropertyChanged(isDelaysPanelEnabledEventArgs);
                    }
                }
                else
                {
                    isDelaysPanelEnabled = isPanelEnableTempValue;
                    NotifyPropertyChanged(isDelaysPanelEnabledEventArgs);
                }
            }
        }

        /// <summary>
        /// Manages the OutputNumber string.
        /// </summary>
        private void ManagePanelOutputNumber()
        {
            // Discrete, AnalogAndDiscrete and CAN_J1939 give an empty label; DiscreteAndDiscrete
            // and Analog give "#" plus the output id, for example "#2".
            Dictionary<OutputType, Action> createOutputNumberMethode = new Dictionary<OutputType, Action>()
            {
                { OutputType.AnalogAndDiscrete, () => { OutputNumber = string.Empty; } },
                { OutputType.Discrete, () => { OutputNumber = string.Empty; } },
                { OutputType.DiscreteAndDiscrete, () => { OutputNumber = string.Format(CultureInfo.CurrentCulture, "#{0}", OutputId); } },
                { OutputType.Analog, () => { OutputNumber = string.Format(CultureInfo.CurrentCulture, "#{0}", OutputId); } },
                { OutputType.CAN_J1939, () => { OutputNumber = string.Empty; } },
            };

            // The indexer throws KeyNotFoundException for any output type outside these five.
            createOutputNumberMethode[ProjectService.CurrentProject.CurrentSensor.TypeOfOutput]();

            // Complementary mode on a dual-output sensor overrides the label with an empty string,
            // turning "#1" back into "".
            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput && ParameterService.GetCurrentSensorMode2() == SensorDetectionMode2.Complementary)
            {
                OutputNumber = string.Empty;
            }
        }

        #region Properties
        /// <summary>
        /// Gets the string that contains the name of the output (for the Delays panel).
        /// </summary>
        public string OutputNumber
        {
            get
            {
                return outputNumber;
            }

            set
            {
                if (outputNumber == value)
                {
                    return;
                }

                outputNumber = value;
                NotifyPropertyChanged(outputNumberEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the delays panel is enable.
        /// </summary>
        public bool IsDelaysPanelEnabled
        {
            get
            {
                return isDelaysPanelEnabled;
            }

            set
            {
                // Equal values return early, so the parameter writes below run only on an actual
                // change.
                if (isDelaysPanelEnabled == value)
                {
                    return;
                }

                isDelaysPanelEnabled = value;
                NotifyPropertyChanged(isDelaysPanelEnabledEventArgs);

                // Turning the panel off restores both delays to their defaults; turning it on sets
                // both to their minimum values.
                if (!value)
                {
                    ParameterService.ApplyDefaultValue(DelayOnParameterId);
                    ParameterService.ApplyDefaultValue(DelayOffParameterId);
                }
                else
                {
                    ParameterService.ApplyMinValue(DelayOnParameterId);
                    ParameterService.ApplyMinValue(DelayOffParameterId);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the delays panel is visible.
        /// </summary>
        public bool IsDelaysVisible
        {
            get
            {
                return isDelaysVisible;
            }

            set
            {
                if (isDelaysVisible == value)
                {
                    return;
                }

                isDelaysVisible = value;
                NotifyPropertyChanged(isDelaysVisibleEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets the delay On.
        /// </summary>
        public IntParameterUpDownEditorViewModel DelaysOn
        {
            get
            {
                return delaysOn;
            }

            set
            {
                if (delaysOn == value)
                {
                    return;
                }

                delaysOn = value;
                NotifyPropertyChanged(delaysOnEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets the delay Off.
        /// </summary>
        public IntParameterUpDownEditorViewModel DelaysOff
        {
            get
            {
                return delaysOff;
            }

            set
            {
                if (delaysOff == value)
                {
                    return;
                }

                delaysOff = value;
                NotifyPropertyChanged(delaysOffEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the delay off field is editable or not.
        /// </summary>
        public bool CanEditDelayOff
        {
            get
            {
                return canEditDelayOff;
            }

            set
            {
                if (canEditDelayOff == value)
                {
                    return;
                }

                canEditDelayOff = value;
                NotifyPropertyChanged(canEditDelayOffEventArgs);
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Gets the delay by default command.
        /// </summary>
        public SimpleCommand<object, object> DelaysByDefault
        {
            get
            {
                return delaysByDefault;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the delay By Default command can be executed.
        /// </summary>
        private bool CanExecuteDelaysByDefaultCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// DelaysByDefault Command action.
        /// </summary>
        private void ExecuteDelaysByDefaultCommand()
        {
            // Both delays are reset with no existence check on either parameter.
            ParameterService.ApplyDefaultValue(DelayOnParameterId);
            ParameterService.ApplyDefaultValue(DelayOffParameterId);
        }

        #endregion

        #region Property definition
        /// <summary>
        /// Event-argument objects are created once per type from property expressions and reused by
        /// every notification below.
        /// </summary>
        private static readonly PropertyChangedEventArgs outputNumberEventArgs = ObservableHelper.CreateArgs<DelaysViewModel>(x => x.OutputNumber);

        private static readonly PropertyChangedEventArgs isDelaysPanelEnabledEventArgs = ObservableHelper.CreateArgs<DelaysViewModel>(x => x.IsDelaysPanelEnabled);

        public static readonly PropertyChangedEventArgs isDelaysVisibleEventArgs = ObservableHelper.CreateArgs<DelaysViewModel>(x => x.IsDelaysVisible);

        private static readonly PropertyChangedEventArgs delaysOnEventArgs = ObservableHelper.CreateArgs<DelaysViewModel>(x => x.DelaysOn);

        private static readonly PropertyChangedEventArgs delaysOffEventArgs = ObservableHelper.CreateArgs<DelaysViewModel>(x => x.DelaysOff);

        private static readonly PropertyChangedEventArgs canEditDelayOffEventArgs = ObservableHelper.CreateArgs<DelaysViewModel>(x => x.CanEditDelayOff);
        #endregion
    }
}
