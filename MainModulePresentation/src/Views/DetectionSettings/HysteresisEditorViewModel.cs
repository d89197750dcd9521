namespace MainModulePresentation.Views.DetectionSettings
{
    using Cinch;
    using MainModulePresentation.Helper;
    using MainModulePresentation.Service;
    using MainModulePresentation.ViewModel;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using System;
    using System.Windows.Threading;
    using ALVATRO.ToolPattern.Parameters;

    /// <summary>
    /// Double hysteresis parameters view model used to handle two hysteresis parameters
    /// </summary>
    [CLSCompliant(false)]
    public class HysteresisEditorViewModel : DoubleParameterUpDownEditorViewModel
    {
        /// <summary>
        /// First hysteresis parameter identifier
        /// </summary>
        private int firstHysteresisParameterId;

        /// <summary>
        /// Second hysteresis parameter identifier
        /// </summary>
        private int secondHysteresisParameterId;

        /// <summary>
        /// Initializes a new instance of the HysteresisEditorViewModel class
        /// </summary>
        /// <param name="hysteresisParameterId">Hysteresis on Approach parameter identifier</param>
        /// <param name="secondHysteresisParameterId">Hysteresis on Withdrawal parameter identifier</param>
        /// <param name="msgBoxService">Message box service instance</param>
        /// <param name="projectService">Project Service</param>
        /// <param name="paramService">Parameter Service</param>
        /// <param name="userSettingService">User Setting Service</param>
        /// <param name="TSFparametersService">ALVATRO parameters service</param>
        /// <param name="logService">Log service</param>
        public HysteresisEditorViewModel(int hysteresisParameterId,
            int secondHysteresisParameterId,
            IMessageBoxService msgBoxService,
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IParametersService TSFparametersService,
            ILogService logService)
            : base(hysteresisParameterId, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
        {
            this.firstHysteresisParameterId = hysteresisParameterId;
            this.secondHysteresisParameterId = secondHysteresisParameterId;

            // For reed-switch outputs the same value is also written to the second parameter, so
            // it has to pass that parameter's validation as well; otherwise the rule always
            // succeeds.
            this.AdditionalRules.Add(
                new ValidationResultRule(
                    "Value",
                    x =>
                    {
                        if (this.ApplySecondHysteresis())
                        {
                            return this.ParameterService.ValidateParameterValue(secondHysteresisParameterId, this.Value);
                        }
                        else
                        {
                            return new JaldeMex.XXSoftware.BusinessModel.Dto.ValidationResult(true, null);
                        }
                    }));

            paramService.ParameterChanged +=
                (sender, args) =>
                {
                    // Only a change of the parameter at address 141 refreshes this editor, and the
                    // refresh is posted to the UI thread.
                    if (args.Parameter.Address == 141)
                    {
                        UIDispatcherHelper.InvokeAsync(
                            () =>
                            {
                                this.UpdateParameterValue();
                            },
                            DispatcherPriority.Normal);
                    }
                };
        }

        /// <summary>
        /// Updates the parameter values
        /// </summary>
        protected override void UpdateParameterValue()
        {
            // When the first parameter is missing, nothing is refreshed or written, including the
            // second hysteresis.
            if (this.ParameterService.ParameterExists(this.firstHysteresisParameterId))
            {
                // The base refresh runs first so that Value is current before it is copied to the
                // second parameter.
                base.UpdateParameterValue();
                if (this.ApplySecondHysteresis())
                {
                    // Apply the second hysteresis
                    this.ParameterService.WriteParameter(this.secondHysteresisParameterId, this.Value);
                }
            }
        }

        /// <summary>
        /// Checks if the second hysteresis should be applied with the provided value
        /// </summary>
        /// <returns>True if the second hysteresis should be applied</returns>
        private bool ApplySecondHysteresis()
        {
            // All three conditions must hold: a reed-switch output, a second parameter that
            // exists, and a sensor mode other than OutputTimerDelayOffDistance. CurrentProject and
            // CurrentSensor are read without null checks, so a sensor must be selected.
            return this.ProjectService.CurrentProject.CurrentSensor.TypeOfOutput == OutputType.DiscreteAndDiscrete &&
                this.ParameterService.ParameterExists(this.secondHysteresisParameterId) &&
                this.ParameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary;
        }
    }
}
