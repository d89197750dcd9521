/*
 * Edits a floating-point device parameter with up and down steps, choosing the step size from the
 * parameter's unit. Two event handlers share the same rule: a time-of-flight parameter steps by 1
 * as a whole number when the user works in millimeters, or by 0.04 with decimals when in inches.
 * Any other unit always steps by 1 as a whole number. The rule runs when a sensor is selected and
 * when the distance-unit setting changes. Parsing uses the invariant culture, so Value must use a
 * period as its decimal separator.
 */
using System.Globalization;
using Cinch;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.ViewModel
{
    [System.CLSCompliant(false)]
    public class DoubleParameterUpDownEditorViewModel : ParameterUpDownEditorViewModel<double>
    {
        public DoubleParameterUpDownEditorViewModel(int parameterId, IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IParametersService TSFparametersService, ILogService logService)
            : base(
                   parameterId: parameterId, msgBoxService: msgBoxService, projectService: projectService, paramService: paramService, userSettingService: userSettingService, TSFparametersService: TSFparametersService, logService: logService)
        {
            projectService.SensorSelected += (sender, args) =>
            {
                // Selecting no sensor, or a sensor without this parameter, leaves Step and
                // IsDoubleValue as they were.
                if (args.Sensor != null && paramService.ParameterExists(ParameterId))
                {
                    if (paramService.GetParameter(ParameterId).Unit == ParameterUnit.TimeOfFlight)
                    {
                        // A distance unit other than Millimeter or Inch matches no case, so the
                        // previous Step stays in force.
                        switch (userSettingService.DistanceUnitALVATRO)
                        {
                            case UserDistanceUnit.Millimeter:
                                this.Step = 1;
                                this.IsDoubleValue = false;
                                break;
                            case UserDistanceUnit.Inch:
                                this.Step = 0.04;
                                this.IsDoubleValue = true;
                                break;
                        }
                    }
                    else
                    {
                        this.Step = 1;
                        this.IsDoubleValue = false;
                    }
                }
            };
            TSFparametersService.ParameterValueChanged += (sender, e) =>
            {
                // Only a change to the distance-unit parameter matters here, and only while a
                // sensor is current and has this parameter.
                if (e.ParameterName == userSettingService.DistanceUnitParameterName && projectService.HasCurrentSensor && paramService.ParameterExists(ParameterId))
                {
                    if (paramService.GetParameter(ParameterId).Unit == ParameterUnit.TimeOfFlight)
                    {
                        switch (userSettingService.DistanceUnitALVATRO)
                        {
                            case UserDistanceUnit.Millimeter:
                                this.Step = 1;
                                this.IsDoubleValue = false;
                                break;
                            case UserDistanceUnit.Inch:
                                this.Step = 0.04;
                                this.IsDoubleValue = true;
                                break;
                        }
                    }
                    else
                    {
                        this.Step = 1;
                        this.IsDoubleValue = false;
                    }
                }
            };
        }

        protected override double GetDecreasedValue()
        {
            // With Value "10.00" and the inch step of 0.04, this returns 9.96; the increase below
            // returns 10.04.
            return double.Parse(Value, CultureInfo.InvariantCulture) - Step;
        }

        protected override double GetIncreasedValue()
        {
            return double.Parse(Value, CultureInfo.InvariantCulture) + Step;
        }

        protected override double ParseValue(string value)
        {
            return double.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
