/*
 * Top view model of the teach method settings tab. It sets the tab's help page and creates the
 * offset, reflector window and pushbutton child view models with the same services. It listens for
 * parameter changes and, when a sut connection exists, increases one of three product counters by
 * one according to which child's parameter changed. The tab's enabled and selected state follows
 * the selected sensor and project.
 */
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using System;
using System.Windows;
using JaldaVex.Utility;
using ALVATRO.ToolPattern.Parameters;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.Views.TeachMethodSettings
{
    [CLSCompliant(false)]
    public class TeachMethodSettingsTabViewModel : SettingTabViewModelBase
    {
        #region Constructors

        public TeachMethodSettingsTabViewModel(IMessageBoxService msgBoxService, IProjectService projectService, IParameterService parameterService, IUserSettingService userSettingService,
            ICommunicationService communicationService, IViewModelResolver viewModelResolver, IParametersService TSFparametersService,
            ILogService logService, ISutBrickService sutBrickService)
            : base(msgBoxService, projectService, communicationService, viewModelResolver, logService)
        {
            this.HelpPage = "2_teach_method_setting";
            this.OffsetViewModel = new OffsetViewModel(projectService, parameterService, userSettingService, msgBoxService, TSFparametersService, logService);
            this.ReflectorWindowViewModel = new ReflectorWindowViewModel(projectService, parameterService, userSettingService, msgBoxService, TSFparametersService, logService);
            this.PushbuttonViewModel = new PushbuttonViewModel(projectService, parameterService, userSettingService, msgBoxService, TSFparametersService, logService);
            // The handler is an anonymous lambda. It reads the child view model properties when
            // each event arrives, so it uses whatever instances they hold then.
            parameterService.ParameterChanged += (sender, args) =>
            {
                // Without a sut connection, no counter is increased.
                if (sutBrickService.SutConnect != null)
                {
                    // The three checks are separate if statements, and each compares the changed
                    // address with the ids held by one child view model.
                    if (args.Parameter.Address == OffsetViewModel.parameterNearLimitOffset || args.Parameter.Address == OffsetViewModel.parameterFarLimitOffset)
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductOffsetCounter, 1);
                    if (args.Parameter.Address == ReflectorWindowViewModel.parameterNearReflectorWindow || args.Parameter.Address == ReflectorWindowViewModel.parameterFarReflectorWindow)
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductReflectorWindowCounter, 1);
                    if (args.Parameter.Address == PushbuttonViewModel.parameterTeachDisabled || args.Parameter.Address == PushbuttonViewModel.parameterTeachTimeOut)
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductPushButtonCounter, 1);
                }
            };
        }

        #endregion

        #region Sensor Handling

        /// <summary>
        /// Sensor selected has changed.
        /// </summary>
        /// <param name="sensor">Sensor selected</param>
        protected override void OnSensorSelected(Sensor sensor)
        {
            // The enabled state is set on the UI dispatcher. Any exception is logged and then
            // passed to TreatException.
            UIDispatcherHelper.InvokeAsync(() =>
            {
                try
                {
                    this.IsEnabled = (sensor != null);
                }
                catch (Exception ex)
                {
                    ALVATRO.ToolPattern.Logging.Logger.Error(2, "TeachMethod VM OnSensorSelected", null, ex);
                    this.TreatException(ex);
                }

            });
        }

        /// <summary>
        /// Project has changed.
        /// </summary>
        /// <param name="project">Project selected</param>
        protected override void OnProjectChanged(Project project)
        {
            bool hasSensor = project != null && project.CurrentSensor != null;
            // A project change both enables and selects the tab when the project has a current
            // sensor, while a sensor selection only enables it.
            this.IsEnabled = this.IsSelected = hasSensor;
        }

        #endregion

        #region Properties

        public OffsetViewModel OffsetViewModel { get; set; }

        public ReflectorWindowViewModel ReflectorWindowViewModel { get; set; }

        public PushbuttonViewModel PushbuttonViewModel { get; set; }

        #endregion
    }
}
