/*
 * Edits an integer device parameter in whole steps of 1, parsing the text value with the invariant
 * culture. Step and IsDoubleValue are fixed once in the constructor and do not depend on the
 * sensor or the distance unit.
 */
using System.Globalization;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;
using Cinch;


namespace MainModulePresentation.ViewModel
{
    [System.CLSCompliant(false)]
    public class IntParameterUpDownEditorViewModel : ParameterUpDownEditorViewModel<int>
    {
        public IntParameterUpDownEditorViewModel(int parameterId, IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IParametersService TSFparametersService, ILogService logService)
            : base(
                   parameterId: parameterId, msgBoxService: msgBoxService, projectService: projectService, paramService: paramService, userSettingService: userSettingService, TSFparametersService: TSFparametersService, logService: logService)
        {
            this.Step = 1;
            this.IsDoubleValue = false;
            projectService.SensorSelected += (sender, args) => {};
            TSFparametersService.ParameterValueChanged += (sender, e) => {};
        }

        protected override int GetDecreasedValue()
        {
            // Value must be plain integer text; "12" gives 11 here and 13 in the increase below,
            // while "12.5" makes int.Parse throw.
            return int.Parse(Value, CultureInfo.InvariantCulture) - Step;
        }

        protected override int GetIncreasedValue()
        {
            return int.Parse(Value, CultureInfo.InvariantCulture) + Step;
        }

        protected override int ParseValue(string value)
        {
            return int.Parse(value, CultureInfo.InvariantCulture);
        }
    }


}
