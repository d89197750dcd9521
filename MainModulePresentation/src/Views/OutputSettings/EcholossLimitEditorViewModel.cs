/*
 * Edits an integer echo-loss limit parameter and keeps a second limit parameter (id 150) in step
 * with it. The second limit applies only when the current sensor has dual output, that parameter
 * exists, and the sensor mode is not Complementary. While it applies, the value must also pass the
 * second parameter's validation, and each refresh writes the same value to it. A change to the
 * parameter at address 141 triggers that refresh.
 */
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System.Windows.Threading;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.OutputSettings
{
    using System;

    [CLSCompliant(false)]
    public class EcholossLimitEditorViewModel : IntParameterUpDownEditorViewModel
    {
        int secondEcholossLimitParameterId;
 
        public EcholossLimitEditorViewModel(int parameterId, 
            IMessageBoxService msgBoxService, 
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IParametersService TSFparametersService,
            ILogService logService)
            : base(parameterId, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
        {
            secondEcholossLimitParameterId = 150;

  
            // If the second limit does not apply, the value always passes. Otherwise it must also
            // pass the second parameter's rules, so one value fits both.
            AdditionalRules.Add(
                new ValidationResultRule("Value",
                    (x) =>
                    {
                        if (!ApplySecondEcholossLimit())
                        {
                            return new ValidationResult(true, null);
                        }
                        return ParameterService.ValidateParameterValue(this.secondEcholossLimitParameterId, Value);
                    })
            );
   


            paramService.ParameterChanged += (sender, args) =>
                {
                    if (args.Parameter.Address == 141)
                    {
                        // The refresh is queued on the UI dispatcher at Normal priority rather
                        // than run inside the event handler.
                        UIDispatcherHelper.InvokeAsync(() => UpdateParameterValue(), DispatcherPriority.Normal);
                    }
                };

        }

        protected override void UpdateParameterValue()
        {
            base.UpdateParameterValue();

            if (ApplySecondEcholossLimit())
            {
                // Runs after the base refresh, so the second parameter receives the value just
                // loaded.
                this.ParameterService.WriteParameter(secondEcholossLimitParameterId, Value);
            }

        }

        private bool ApplySecondEcholossLimit()
        {
            // Short-circuit order: the existence check and the mode query run only for dual-output
            // sensors.
            return this.ProjectService.CurrentProject.CurrentSensor.HasDualOutput && this.ParameterService.ParameterExists(secondEcholossLimitParameterId) && this.ParameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary;
        }


    }
}
