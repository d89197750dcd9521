/*
 * Noise settings tab that holds three child view models built from the same service instances and
 * linked to its help page. It listens for parameter changes and, when a SUT connection exists,
 * increments a product counter by 1 for whichever noise parameter changed. It matches the
 * parameter by the address each child exposes. The tab is enabled from sensor selection on the UI
 * dispatcher and from project changes synchronously.
 */
using Cinch;
using Gat.Controls;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using System;
using System.CodeDom;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Parameters;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common;
using JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.Views.NoiseParameters
{
    [CLSCompliant(false)]
    public class NoiseParametersTabViewModel : SettingTabViewModelBase
    {
        /// <summary>
        /// Cached args for IsVisible notifications, shared by all instances.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs isVisibleEventArgs = ObservableHelper.CreateArgs<NoiseParametersTabViewModel>(x => x.IsVisible);

        public NoiseParametersTabViewModel(
            IMessageBoxService msgBoxService,
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            ICommunicationService communicationService,
            IViewModelResolver viewModelResolver,
            IParametersService TSFparametersService,
            ILogService logService,
            ISutBrickService sutBrickService)
            : base(msgBoxService, projectService, communicationService, viewModelResolver, logService)
        {
            // Identifies the help page shown for this tab.
            HelpPage = "10_noise_setting";

            // All three children receive the same parameter service instance, so they read and
            // write one shared parameter store.
            NoiseDetectionSettingsViewModel = new NoiseDetectionSettingsViewModel(projectService, paramService, userSettingService, msgBoxService, TSFparametersService, logService);
            NoiseDetectionThresholdViewModel = new NoiseDetectionThresholdViewModel(projectService, paramService, userSettingService, msgBoxService, TSFparametersService, logService);
            AdditionalIndicationTimeViewModel = new AdditionalIndicationTimeViewModel(projectService, paramService, userSettingService, msgBoxService, TSFparametersService, logService);

            // The child view models are read when each event fires, so a replaced child's
            // parameter index is the one that gets matched.
            paramService.ParameterChanged += (sender, args) =>
                {
                    // With no SUT connection, parameter changes are not counted at all.
                    if (sutBrickService.SutConnect != null)
                    {
                        // The three checks are separate ifs rather than else-if branches, so each
                        // one is evaluated for every change, and any one that matches adds 1 to
                        // its own product counter.
                        if (args.Parameter.Address == NoiseDetectionSettingsViewModel.NoiseDetectionStateParamIndex)
                        {
                            sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductNoiseDetectionState, 1);
                        }

                        if (args.Parameter.Address == NoiseDetectionThresholdViewModel.NoiseDetectThresholdParamIndex)
                        {
                            sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductNoiseDetectThreshold, 1);
                        }

                        if (args.Parameter.Address == AdditionalIndicationTimeViewModel.NoiseDetectDelayOffParamIndex)
                        {
                            sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorProduct, sutBrickService.ProductNoiseDetectDelayOff, 1);
                        }
                    }
                };
        }

        public NoiseDetectionSettingsViewModel NoiseDetectionSettingsViewModel { get; set; }
        public NoiseDetectionThresholdViewModel NoiseDetectionThresholdViewModel { get; set; }

        public AdditionalIndicationTimeViewModel AdditionalIndicationTimeViewModel { get; set; }

        private bool isVisible;

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible == value)
                {
                    return;
                }
                isVisible = value;
                // Notification is raised only when the value actually changes, because of the
                // guard above.
                NotifyPropertyChanged(isVisibleEventArgs);
            }
        }
        protected override void OnSensorSelected(JaldeMex.XXSoftware.BusinessModel.Entity.Sensor sensor)
        {
            // The enable update is queued on the UI dispatcher, and any exception from it is
            // logged and passed to TreatException instead of propagating.
            UIDispatcherHelper.InvokeAsync(() =>
            {
                try
                {
                    // A null sensor disables the tab, and any non-null sensor enables it.
                    IsEnabled = sensor != null;
                }
                catch (Exception err)
                {
                    Logger.Error(2u, "Noise detection settings VM OnSensorSelected", null, err);
                    TreatException(err);
                }

            }, DispatcherPriority.Normal);
        }

        protected override void OnProjectChanged(JaldeMex.XXSoftware.BusinessModel.Entity.Project project)
        {
            // Unlike sensor selection, this runs on the caller's thread, and it requires both a
            // project and a current sensor before enabling the tab.
            IsEnabled = project != null && project.CurrentSensor != null;
        }
    }
}
