/*
 * Presents one device parameter as a checkbox-style boolean and stores it as the text "0" or "1"
 * through the parameter service. Setting BoolValue raises change notification and, unless
 * IgnoreRefresh is set, writes straight back. UpdatePropertyValue runs the other way, reading the
 * stored text and raising IgnoreRefresh around the assignment so a value just read is not written
 * again.
 */
using Cinch;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.ViewModel
{
    [System.CLSCompliant(false)]
    public class BoolParameterEditorViewModel : ParameterEditorViewModel
    {
        private bool boolValue;

        public BoolParameterEditorViewModel(int parameterId, IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IParametersService TSFparametersService, ILogService logService)
            : base(parameterId, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
        {
        }

        public bool BoolValue
        {
            get
            {
                return boolValue;
            }
            set
            {
                if (boolValue == value)
                    return;
                boolValue = value;
                NotifyPropertyChanged(boolValueEventArgs);
                if (!IgnoreRefresh)
                {
                    UpdateParameterValue();
                }
            }
        }

        private static readonly System.ComponentModel.PropertyChangedEventArgs boolValueEventArgs = ObservableHelper.CreateArgs<BoolParameterEditorViewModel>(x => x.BoolValue);

        /// <summary>
        /// Convert.ToInt32 maps true to 1 and false to 0, so the stored text is always "1" or "0".
        /// </summary>
        protected override void UpdateParameterValue()
        {
            var valueString = System.Convert.ToInt32(BoolValue).ToString();

            ParameterService.WriteParameter(ParameterId, valueString);
        }

        protected override void UpdatePropertyValue()
        {
            IgnoreRefresh = true;

            // The text must parse as an integer; any non-zero integer becomes true, so "2" reads
            // as true and is written back as "1" on the next change.
            BoolValue = System.Convert.ToBoolean(int.Parse(ParameterService.ReadParameter(ParameterId)));
            base.UpdatePropertyValue();
            IgnoreRefresh = false;
        }
    }
}
