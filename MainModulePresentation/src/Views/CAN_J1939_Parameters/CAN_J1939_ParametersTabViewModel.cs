/*
 * View model for the CAN J1939 settings tab. It builds an ECU name child view model and an
 * addresses child view model from the same services. Each time the parameter service reports a
 * change at one of their parameter indexes, it bumps the matching product counter on the SUT
 * connection. The tab is enabled only while a sensor is selected.
 */
using System;
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Parameters;
namespace MainModulePresentation.Views.CAN_J1939_Parameters
{
    [CLSCompliant(false)]
    public class CAN_J1939_ParametersTabViewModel : SettingTabViewModelBase
    {
        public CAN_J1939_ParametersTabViewModel(IMessageBoxService msgBoxService, IProjectService projectService, 
            IParameterService paramService, IUserSettingService userSettingService,ICommunicationService communicationService,IViewModelResolver viewModelResolver,
            IParametersService TSFparametersService, ILogService logService, ISutBrickService sutBrickService)
            : base(msgBoxService, projectService, communicationService, viewModelResolver,logService)
        {
            this.HelpPage = "11_can_j1939";
            // Both child view models get the same services. Their parameter index properties are
            // what the change handler below compares against.
            EcuNameViewModel = new EcuNameViewModel(projectService, paramService, userSettingService, msgBoxService,TSFparametersService,logService);
            AddressesViewModel = new AddressesViewModel(projectService, paramService, userSettingService, msgBoxService,TSFparametersService,logService);

            paramService.ParameterChanged += (sender, args) =>
            {
                // While SutConnect is null, parameter changes are not counted at all.
                if (sutBrickService.SutConnect != null)
                {
                    // All four ECU name words feed one shared ECU name counter, one per change
                    // event. For example, editing word 1 and then word 3 adds 2 to that counter.
                    if (args.Parameter.Address == EcuNameViewModel.EcuNameWord1ParamIndex ||
                        args.Parameter.Address == EcuNameViewModel.EcuNameWord2ParamIndex ||
                        args.Parameter.Address == EcuNameViewModel.EcuNameWord3ParamIndex ||
                        args.Parameter.Address == EcuNameViewModel.EcuNameWord4ParamIndex)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductEcuNameWord, 1);
                    }
                    // These checks are separate ifs rather than else-ifs, so an address equal to
                    // several indexes would increase each matching counter.
                    if (args.Parameter.Address == AddressesViewModel.SourceAddParamIndex)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductSourceAddress, 1);
                    }
                    if (args.Parameter.Address == AddressesViewModel.DestAddParamIndex)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductDestAddress, 1);
                    }
                }
            };
        }

        public EcuNameViewModel EcuNameViewModel { get; set; }
        public AddressesViewModel AddressesViewModel { get; set; }
        private bool isVisible;
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                // Returning on an equal value keeps PropertyChanged from firing when nothing
                // actually changed.
                if (isVisible == value)
                    return;
                isVisible = value;
                NotifyPropertyChanged(isVisibleEventArgs);
            }
        }

        protected override void OnSensorSelected(Sensor sensor)
        {
            // IsEnabled is set later, inside an asynchronous dispatcher call at Normal priority,
            // not before this method returns. Any exception there is logged and handed to
            // TreatException.
            Helper.UIDispatcherHelper.InvokeAsync(
                () =>
                {
                    try
                    {
                        IsEnabled = sensor != null;
                    }
                    catch (Exception e)
                    {
                        Logger.Error(2, "CAN J1939 settings VM OnSensorSelected", null, e);
                        TreatException(e);
                    }
                }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        protected override void OnProjectChanged(Project project)
        {
            // This runs on the calling thread, unlike OnSensorSelected. Enabling needs both a
            // project and its current sensor.
            IsEnabled = project != null && project.CurrentSensor != null;
        }

        /// <summary>
        /// These event args are created once and reused for every IsVisible notification.
        /// </summary>
        static readonly System.ComponentModel.PropertyChangedEventArgs isVisibleEventArgs = Cinch.ObservableHelper.CreateArgs<CAN_J1939_ParametersTabViewModel>(x => x.IsVisible);
    }
}
