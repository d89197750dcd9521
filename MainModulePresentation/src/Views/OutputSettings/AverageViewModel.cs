/*
 * Drives the averaging panel for one output of the current sensor. It decides whether the panel is
 * shown, whether averaging counts as switched on, which output label to display, and a
 * response-time figure derived from the average setting. Two handlers set up in the constructor,
 * one on ParameterChanged and one on SensorSelected, re-run these calculations through
 * UIDispatcherHelper.InvokeAsync at Normal dispatcher priority. Visibility must be worked out
 * before the enable flag, because UpdateIsAverageEnable does nothing while IsAverageVisible is
 * false. The IsAverageEnable setter writes back to the parameter service, so internal refreshes
 * update its backing field directly instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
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
    /// View model bound to one output's averaging panel; the output it serves is fixed at
    /// construction and is always 1 or 2.
    /// </summary>
    [SuppressMessage("upa_lint", "UPA002: C# interop. Wrapping DataModel entities is not really required.")]
    [SuppressMessage("StyleCopPlus.StyleCopPlusRules", "SP0100:AdvancedNamingRules", Justification = "False positive.")]
    [CLSCompliant(false)]
    public class AverageViewModel : ViewModelBase
    {
        private string outputNumber;
        private bool isAverageEnable;
        private bool isAverageVisible;
        /// <summary>
        /// Editor for the average parameter; its Value is compared against the parameter default to
        /// decide the enable flag and is the multiplier in the response-time calculation.
        /// </summary>
        private IntParameterUpDownEditorViewModel average;
        private string responseTime;
        private SimpleCommand<object, object> averageByDefault;

        /// <summary>
        /// Gets or sets the id of the average parameter.
        /// </summary>
        public int AverageParameterId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the id of the output.
        /// </summary>
        public int OutputId { get; private set; }

        /// <summary>
        /// Gets the parameter service.
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// Gets the project service.
        /// </summary>
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Checks the output id, maps it to the matching average parameter id, builds the editor
        /// and subscribes to parameter and sensor events; the flags, label and response time are
        /// only computed when one of those events fires.
        /// </summary>
        public AverageViewModel(
                int outputId,
                IProjectService projectService,
                IParameterService paramService,
                IUserSettingService userSettingService,
                IMessageBoxService msgBoxService,
                IParametersService TSFparametersService,
                ILogService logService)
                : base(msgBoxService, logService)
        {
            // Any id other than 1 or 2, including 0 or negative values, throws before any state is
            // assigned.
            if (!(outputId == 1 || outputId == 2))
            {
                throw new System.ArgumentException("output id must be 1 or 2", "outputId");
            }

            // Each output maps to a one-element array and only index 0 is read; for example
            // outputId 2 gives ParameterId.AverageO2.
            Dictionary<int, int[]> outputsAveragedic = new Dictionary<int, int[]>
                                                           {
                                                               { 1, new[] { ParameterId.AverageO1 } },
                                                               { 2, new[] { ParameterId.AverageO2 } }
                                                           };
            OutputId = outputId;
            AverageParameterId = outputsAveragedic[outputId][0];
            ParameterService = paramService;
            ProjectService = projectService;
            // Step = 1 makes the up/down editor change the average by one unit per click.
            Average = new IntParameterUpDownEditorViewModel(AverageParameterId, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };

            // Only changes to the average or to the cycle detection time recompute the enable flag
            // and response time; the output label is refreshed on any parameter change while a
            // sensor is loaded.
            paramService.ParameterChanged += (sender, args) => UIDispatcherHelper.InvokeAsync(
                () =>
                {
                    if (projectService.HasCurrentSensor && (args.Parameter.Address == AverageParameterId || args.Parameter.Address == ParameterId.CycleDetectionTime))
                    {
                        // Passing false keeps the recomputation out of the IsAverageEnable setter,
                        // which would reset the parameter to its default whenever the result is
                        // false.
                        UpdateIsAverageEnable(false);
                        UpdateResponseTime();
                    }

                    if (projectService.HasCurrentSensor)
                    {
                        ManagePanelOutputNumber();
                    }
                },
                DispatcherPriority.Normal);

            // On a new sensor, visibility is decided first, because UpdateIsAverageEnable only
            // acts while IsAverageVisible is true; a null sensor leaves all panel state as it was.
            projectService.SensorSelected += (sender, args) => UIDispatcherHelper.InvokeAsync(
                () =>
                {
                    if (args.Sensor != null)
                    {
                        ManagePanelVisibilityMode();
                        UpdateIsAverageEnable(false);
                        ManagePanelOutputNumber();
                        UpdateResponseTime();
                    }
                },
                DispatcherPriority.Normal);

            // The command can always execute; its action resets the average parameter to its
            // default when the service holds that parameter.
            averageByDefault = new SimpleCommand<object, object>(x => CanExecuteAverageByDefaultCommand, x => ExecuteAverageByDefaultCommand());
        }

        /// <summary>
        /// Manages the panel visibility mode.
        /// </summary>
        private void ManagePanelVisibilityMode()
        {
            // Without a current sensor the visibility flag keeps its previous value.
            if (!ProjectService.HasCurrentSensor)
            {
                return;
            }

            // Output ids are 1-based while Outputs is indexed from 0, so output 1 reads
            // Outputs[0].
            if (OutputId == 1)
            {
                IsAverageVisible = ProjectService.CurrentProject.CurrentSensor.Outputs[OutputId - 1] is AnalogOutput;
            }
            else if (OutputId == 2)
            {
                // HasDualOutput is tested first, so the && short-circuit means Outputs[1] is only
                // read on dual-output sensors.
                IsAverageVisible = ProjectService.CurrentProject.CurrentSensor.HasDualOutput && ProjectService.CurrentProject.CurrentSensor.Outputs[OutputId - 1] is AnalogOutput;
            }
        }

        /// <summary>
        /// Updates the status of IsAverageEnable to true or false if the average value is not equal to default value.
        /// </summary>
        /// <param name="updateProperty">A value indicating whether to call the notification or not.</param>
        private void UpdateIsAverageEnable(bool updateProperty = true)
        {
            // Output 2 on a single-output sensor has nothing to evaluate, so the flag is left
            // unchanged.
            if (OutputId == 2 && !ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
            {
                return;
            }

            if (IsAverageVisible)
            {
                // The panel counts as enabled when the editor's average differs from the parameter
                // default; if the default were 1, a value of 4 gives true and a value of 1 gives
                // false.
                bool isPanelEnableTempValue = ParameterService.ReadParameterDefaultValue(AverageParameterId) != Average.Value;
                // The setter path also applies the default when the result is false; the field
                // path below only raises PropertyChanged and writes nothing to the parameter
                // service.
                if (updateProperty)
                {
                    IsAverageEnable = isPanelEnableTempValue;
                }
                else
                {
                    isAverageEnable = isPanelEnableTempValue;
                    NotifyPropertyChanged(isAverageEnableEventArgs);
                }
            }
        }

        /// <summary>
        /// Manages the OutputNumber string.
        /// </summary>
        private void ManagePanelOutputNumber()
        {
            // Only a DiscreteAndDiscrete sensor gets a label, "#1" or "#2"; Discrete and every
            // other output type end up with an empty string. The map is rebuilt on each call.
            Dictionary<OutputType, Action> createOutputNumberMethode = new Dictionary<OutputType, Action>()
            {
                { OutputType.Discrete, () => { OutputNumber = string.Empty; } },
                { OutputType.DiscreteAndDiscrete, () => { OutputNumber = string.Format(CultureInfo.CurrentCulture, "#{0}", OutputId); } },
            };

            if (createOutputNumberMethode.ContainsKey(ProjectService.CurrentProject.CurrentSensor.TypeOfOutput))
            {
                createOutputNumberMethode[ProjectService.CurrentProject.CurrentSensor.TypeOfOutput]();
            }
            else
            {
                OutputNumber = string.Empty;
            }
        }

        /// <summary>
        /// Computes ResponseTime from the average value A and the CycleDetectionTime parameter C.
        /// An A of 1 gives C. On a sensor whose diameter size prints as "54", an A of 2 gives 2C
        /// and other values give 3·A·C; on any other sensor every A other than 1 gives 3·A·C.
        /// Example with C = 10: A = 2 gives 20 on a "54" sensor and 60 otherwise; A = 4 gives 120
        /// on both.
        /// </summary>
        private void UpdateResponseTime()
        {
            int averageValue = 0;
            // Reads the backing field directly; Convert.ToInt32 turns the editor value into an int
            // for the comparisons below.
            if (Convert.ToInt32(average.Value) == 1)
            {
                averageValue = Convert.ToInt32(ParameterService.ReadParameter(ParameterId.CycleDetectionTime));
            }
            else
            {
                // The size is compared as an invariant-culture string, so the match does not
                // depend on the user's locale.
                if (ProjectService.CurrentProject.CurrentSensor.Diameter.Size.ToString(CultureInfo.InvariantCulture) == "54")
                {
                    if (Convert.ToInt32(average.Value) == 2)
                    {
                        averageValue = Convert.ToInt32(ParameterService.ReadParameter(ParameterId.CycleDetectionTime)) * 2;
                    }
                    else
                    {
                        averageValue = Convert.ToInt32(average.Value) * 3 * Convert.ToInt32(ParameterService.ReadParameter(ParameterId.CycleDetectionTime));
                    }
                }
                else
                {
                    averageValue = Convert.ToInt32(average.Value) * 3 * Convert.ToInt32(ParameterService.ReadParameter(ParameterId.CycleDetectionTime));
                }
            }

            // Stored as text; the setter only raises a notification when the text actually
            // changes.
            ResponseTime = Convert.ToString(averageValue);
        }

        #region Properties

        /// <summary>
        /// Gets the string that contains the name of the output (for the average panel).
        /// </summary>
        public string OutputNumber
        {
            get
            {
                return outputNumber;
            }

            set
            {
                // Equal values return early, so bindings are not notified for assignments that
                // change nothing.
                if (outputNumber == value)
                {
                    return;
                }

                outputNumber = value;
                NotifyPropertyChanged(outputNumberEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the average panel is enable.
        /// </summary>
        public bool IsAverageEnable
        {
            get
            {
                return isAverageEnable;
            }

            set
            {
                // Unlike the other setters there is no equality check: every assignment notifies,
                // and every false assignment resets the average parameter to its default, even
                // when the flag was already false.
                isAverageEnable = value;
                NotifyPropertyChanged(isAverageEnableEventArgs);

                if (!value)
                {
                    ParameterService.ApplyDefaultValue(AverageParameterId);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the average panel is visible.
        /// </summary>
        public bool IsAverageVisible
        {
            get
            {
                return isAverageVisible;
            }

            set
            {
                if (isAverageVisible == value)
                {
                    return;
                }

                isAverageVisible = value;
                NotifyPropertyChanged(isAverageVisibleEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets the average.
        /// </summary>
        public IntParameterUpDownEditorViewModel Average
        {
            get
            {
                return average;
            }

            set
            {
                if (average == value)
                {
                    return;
                }

                average = value;
                NotifyPropertyChanged(averageEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets the response time.
        /// </summary>
        public string ResponseTime
        {
            get
            {
                return responseTime;
            }

            set
            {
                if (responseTime == value)
                {
                    return;
                }

                responseTime = value;
                NotifyPropertyChanged(responseTimeEventArgs);
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Gets the average by default command.
        /// </summary>
        public SimpleCommand<object, object> AverageByDefault
        {
            get
            {
                return averageByDefault;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the average By Default command can be executed.
        /// </summary>
        private bool CanExecuteAverageByDefaultCommand
        {
            // Always true, so this command never disables its button.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// AverageByDefault Command action.
        /// </summary>
        private void ExecuteAverageByDefaultCommand()
        {
            // The existence check skips the reset when the parameter service does not hold the
            // average parameter.
            if (ParameterService.ParameterExists(AverageParameterId))
            {
                ParameterService.ApplyDefaultValue(AverageParameterId);
            }
        }

        #endregion

        #region Property definition
        /// <summary>
        /// Event-argument objects are created once per type from property expressions and reused by
        /// every NotifyPropertyChanged call below.
        /// </summary>
        private static readonly PropertyChangedEventArgs outputNumberEventArgs = ObservableHelper.CreateArgs<AverageViewModel>(x => x.OutputNumber);

        private static readonly PropertyChangedEventArgs isAverageEnableEventArgs = ObservableHelper.CreateArgs<AverageViewModel>(x => x.IsAverageEnable);

        public static readonly PropertyChangedEventArgs isAverageVisibleEventArgs = ObservableHelper.CreateArgs<AverageViewModel>(x => x.IsAverageVisible);

        private static readonly PropertyChangedEventArgs averageEventArgs = ObservableHelper.CreateArgs<AverageViewModel>(x => x.Average);

        private static readonly PropertyChangedEventArgs responseTimeEventArgs = ObservableHelper.CreateArgs<AverageViewModel>(x => x.ResponseTime);

        #endregion
    }
}
