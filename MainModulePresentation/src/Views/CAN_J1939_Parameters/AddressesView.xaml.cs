/*
 * Presents two integer parameters of the selected sensor, the source and destination address, each
 * through its own up/down editor view model built in the constructor with a step of 1. The
 * constructor stores the parameter and project services and then subscribes to project events.
 * Whenever a sensor is selected, UpdateStatePanel is queued through UIDispatcherHelper and enables
 * the panel if the parameter service knows at least one of the two ids. The ValueByDefault command
 * resets whichever of the two parameters exist to their defaults through the parameter service.
 * IsSettingStateEnabled starts true, and each change to it raises a property-change notification
 * for binding.
 */
using MainModulePresentation.Helper;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using Cinch;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Threading;

namespace MainModulePresentation.Views.CAN_J1939_Parameters
{
    [CLSCompliant(false)]
    public class AddressesViewModel : ViewModelBase
    {
        public IParameterService ParameterService { get; private set; }
        public IProjectService ProjectService { get; private set; }

        public int SourceAddParamIndex { get; private set; }
        public int DestAddParamIndex { get; private set; }

        public AddressesViewModel(
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IMessageBoxService msgBoxService,
            ALVATRO.ToolPattern.Parameters.IParametersService TSFparametersService,
            Service.ILogService logService
            ) : base(msgBoxService, logService)
        {
            // The ids come from ParameterId and are fixed for the instance. The editors,
            // UpdateStatePanel and the default command all use this same pair, so changing one
            // here changes what all of them address.
            SourceAddParamIndex = ParameterId.SourceAddress;
            DestAddParamIndex = ParameterId.DestinationAddress;

            // Stored before the event handlers are attached, because the queued handler reads
            // ParameterService through UpdateStatePanel.
            this.ParameterService = paramService;
            this.ProjectService = projectService;

            // The panel is enabled before any sensor event arrives, so it stays usable until the
            // first selection decides otherwise. Since the backing field starts false, this
            // assignment also raises a notification.
            IsSettingStateEnabled = true;
            Src_address = new IntParameterUpDownEditorViewModel(SourceAddParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };
            Dst_address = new IntParameterUpDownEditorViewModel(DestAddParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };
            paramService.ParameterChanged += delegate (object sender, ParameterEventArgs args) { UIDispatcherHelper.InvokeAsync(() => { }, DispatcherPriority.Normal); };
            projectService.SensorSelected += delegate (object sender, SensorEventArgs args)
            {
                // Posted through UIDispatcherHelper at Normal priority rather than run inline, so
                // UpdateStatePanel runs after the event handler has returned. Unlike the other
                // sensor view model's handler, there is no args.Sensor test here.
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    UpdateStatePanel();
                },DispatcherPriority.Normal);
            };

            this.valueByDefault = new SimpleCommand<object, object>(x => CanExecuteValueByDefaultCommand, x => ExecuteValueByDefaultCommand());
        }

        // return the panel isEnable
        private void UpdateStatePanel()
        {
            // Enabled when either id exists. For example, a sensor with only the source address
            // still enables the panel; only a sensor with neither id disables it.
            if (ParameterService.ParameterExists(SourceAddParamIndex) || (ParameterService.ParameterExists(DestAddParamIndex)))
            {
                IsSettingStateEnabled = true;
                return;
            }
            IsSettingStateEnabled = false;
        }

        #region ADCAvg

        public IntParameterUpDownEditorViewModel Src_address
        {
            get
            {
                return this.src_address;
            }

            set
            {
                // Assigning the same editor again returns early and raises no PropertyChanged.
                if (this.src_address == value)
                {
                    return;
                }

                this.src_address = value;
                this.NotifyPropertyChanged(src_addressEventArgs);
            }
        }

        public IntParameterUpDownEditorViewModel Dst_address
        {
            get
            {
                return this.dst_address;
            }

            set
            {
                if (this.dst_address == value)
                {
                    return;
                }

                this.dst_address = value;
                this.NotifyPropertyChanged(dst_addressEventArgs);
            }
        }

        #endregion 
        #region ValueByDefault

        public SimpleCommand<object, object> ValueByDefault => valueByDefault;

        private bool CanExecuteValueByDefaultCommand => true;

        private void ExecuteValueByDefaultCommand()
        {
            // Each id is checked separately, so a sensor holding only one of the two still gets
            // that one reset. ApplyDefaultValue is never called for an id the service reports as
            // missing.
            if (ParameterService.ParameterExists(SourceAddParamIndex))
            {
                ParameterService.ApplyDefaultValue(SourceAddParamIndex);
            }
            if (ParameterService.ParameterExists(DestAddParamIndex))
            {
                ParameterService.ApplyDefaultValue(DestAddParamIndex);
            }
        }

        #endregion
        #region IsSettingStateEnabled

        /// <summary>
        /// Gets or sets the IsSettingStateEnabled value.
        /// </summary>
        public virtual bool IsSettingStateEnabled
        {
            get
            {
                return this.isSettingStateEnabled;
            }

            set
            {
                if (this.isSettingStateEnabled == value)
                {
                    return;
                }

                this.isSettingStateEnabled = value;
                this.NotifyPropertyChanged(isSettingStateEnabledEventArgs);
            }
        }

        #endregion


        #region Property ADCAvg

        /// <summary>
        /// The argument objects are built once per type from the property expression and reused for
        /// every notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs src_addressEventArgs = ObservableHelper.CreateArgs<AddressesViewModel>(x => x.Src_address);

        private IntParameterUpDownEditorViewModel src_address;
        private static readonly PropertyChangedEventArgs dst_addressEventArgs = ObservableHelper.CreateArgs<AddressesViewModel>(x => x.Dst_address);

        private IntParameterUpDownEditorViewModel dst_address;
        #endregion
        #region Property valueByDefault

        private SimpleCommand<object, object> valueByDefault;


        #endregion
        #region Property isSettingStateEnabled

        private static readonly PropertyChangedEventArgs isSettingStateEnabledEventArgs = ObservableHelper.CreateArgs<AddressesViewModel>(x => x.IsSettingStateEnabled);

        private bool isSettingStateEnabled;


        #endregion
    }
}
