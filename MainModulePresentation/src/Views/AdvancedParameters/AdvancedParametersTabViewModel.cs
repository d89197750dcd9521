/*
 * Hosts the advanced-parameters settings tab. It owns three child view models for burst count,
 * echo filter and minimum window, all built from the same injected services. The tab stays enabled
 * only while a sensor is selected. It also listens to parameter changes and, when the brick
 * service has a connection object, increments the matching product counter by one for whichever of
 * the three child parameters changed. Sensor and project notifications from the base class drive
 * IsEnabled.
 */
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System;
using System.ComponentModel;
using System.Windows.Threading;
using Cinch;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.AdvancedParameters
{
    [System.CLSCompliant(false)]
    public class AdvancedParametersTabViewModel : SettingTabViewModelBase
    {
        private bool isVisible;
        /// <summary>
        /// Each child view model receives the same project, parameter, user-setting, message-box,
        /// parameters and log services. The base class gets the message-box, project,
        /// communication, resolver and log services instead.
        /// </summary>
        public AdvancedParametersTabViewModel(IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, ICommunicationService communicationService, IViewModelResolver viewModelResolver, IParametersService TSFparametersService, ILogService logService, ISutBrickService sutBrickService)
        : base(msgBoxService, projectService, communicationService, viewModelResolver, logService)
        {
            HelpPage = "9_advance_setting";
            BurstCountViewModel = new BurstCountViewModel(projectService, paramService, userSettingService, msgBoxService, TSFparametersService, logService);
            EchoFilterViewModel = new EchoFilterViewModel(projectService, paramService, userSettingService, msgBoxService, TSFparametersService, logService);
            MinWindowViewModel = new MinWindowViewModel(projectService, paramService, userSettingService, msgBoxService, TSFparametersService, logService);

            // The three address checks are independent, so a change whose address matches more
            // than one child parameter raises each matching counter. Nothing is counted while
            // SutConnect is null.
            paramService.ParameterChanged += (sender, args) =>
            {
                if (sutBrickService.SutConnect!=null)
                {
                    if (args.Parameter.Address == this.BurstCountViewModel.parameterBurstPeriodNumber)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductBurstCountCounter, 1);
                    }
                    if (args.Parameter.Address == this.EchoFilterViewModel.parameterEchoFilter)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductEchoFilterCounter, 1);
                    }
                    if (args.Parameter.Address == this.MinWindowViewModel.parameterMinimumWindow)
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductMinimumWindowCounter, 1);
                    }                                                                   
                }
            };            
        }

        public BurstCountViewModel BurstCountViewModel { get; set; }
        public EchoFilterViewModel EchoFilterViewModel { get; set; }
        public MinWindowViewModel MinWindowViewModel { get; set; }

        private static readonly PropertyChangedEventArgs isVisibleEventArgs = ObservableHelper.CreateArgs<AdvancedParametersTabViewModel>(x => x.IsVisible);
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, reusing the cached
        /// isVisibleEventArgs instance.
        /// </summary>
        public bool IsVisible
        {
            get { return this.isVisible; }
            set
            {
                if (this.isVisible == value)
                    return;

                this.isVisible = value;
                base.NotifyPropertyChanged(isVisibleEventArgs);
            }
        }

        /// <summary>
        /// Runs through UIDispatcherHelper.InvokeAsync, so IsEnabled is updated on the UI
        /// dispatcher rather than on the caller's thread. A null sensor disables the tab, and any
        /// exception is logged under ADVANCED_PARAMETERS and handed to TreatException.
        /// </summary>
        protected override void OnSensorSelected(Sensor sensor)
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                try
                {
                    IsEnabled = sensor != null;
                }
                catch (Exception exception)
                {
                    Logger.Error((uint)ModuleTraceCode.ADVANCED_PARAMETERS, "Advanced settings VM OnSensorSelected", null, exception);
                    TreatException(exception);
                }
            });
        }

        /// <summary>
        /// Unlike OnSensorSelected, this sets IsEnabled directly without the dispatcher. It
        /// requires both a project and its CurrentSensor, so a null project also disables the tab.
        /// </summary>
        protected override void OnProjectChanged(Project project)
        {
            this.IsEnabled = project != null && project.CurrentSensor != null;
        }
    }
}
