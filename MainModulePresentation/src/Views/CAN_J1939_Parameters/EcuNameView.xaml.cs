/*
 * Presents four integer parameters of the selected sensor, ECU name words 1 to 4, each through its
 * own up/down editor view model created in the constructor with a step of 1. When the project
 * service reports a selection with a non-null sensor, UpdateStatePanel is queued through
 * UIDispatcherHelper. It enables the panel if at least one of the four ids exists in the parameter
 * service; a null sensor leaves the state as it was. The ValueByDefault command resets each of the
 * four parameters that exists to its default. Property setters skip unchanged values and otherwise
 * raise change notifications through cached event arguments.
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
    public class EcuNameViewModel : ViewModelBase
    {
        public IParameterService ParameterService { get; private set; }
        public IProjectService ProjectService { get; private set; }

        public int EcuNameWord1ParamIndex { get; private set; }
        public int EcuNameWord2ParamIndex { get; private set; }
        public int EcuNameWord3ParamIndex { get; private set; }
        public int EcuNameWord4ParamIndex { get; private set; }

        public EcuNameViewModel(
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IMessageBoxService msgBoxService,
            ALVATRO.ToolPattern.Parameters.IParametersService TSFparametersService,
            Service.ILogService logService
            ) : base(msgBoxService, logService)
        {
            // The four ids are read once from ParameterId and shared by the editors,
            // UpdateStatePanel and ExecuteValueByDefaultCommand. Their setters are private and set
            // only here, so all three always act on the same set.
            EcuNameWord1ParamIndex = ParameterId.EcuNameWord1;
            EcuNameWord2ParamIndex = ParameterId.EcuNameWord2;
            EcuNameWord3ParamIndex = ParameterId.EcuNameWord3;
            EcuNameWord4ParamIndex = ParameterId.EcuNameWord4;

            // Assigned before subscribing, since the queued sensor handler reaches
            // ParameterService through UpdateStatePanel.
            this.ParameterService = paramService;
            this.ProjectService = projectService;

            // The panel starts enabled. Because the backing field defaults to false, this
            // assignment also raises PropertyChanged. The panel stays enabled until a selection
            // with a non-null sensor finds none of the four ids.
            IsSettingStateEnabled = true;
            EcuNameWord1 = new IntParameterUpDownEditorViewModel(EcuNameWord1ParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };
            EcuNameWord2 = new IntParameterUpDownEditorViewModel(EcuNameWord2ParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };
            EcuNameWord3 = new IntParameterUpDownEditorViewModel(EcuNameWord3ParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };
            EcuNameWord4 = new IntParameterUpDownEditorViewModel(EcuNameWord4ParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };
            paramService.ParameterChanged += delegate (object sender, ParameterEventArgs args) { UIDispatcherHelper.InvokeAsync(() => { }, DispatcherPriority.Normal); };
            projectService.SensorSelected += delegate (object sender, SensorEventArgs args)
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    // The null test runs inside the queued action, so selecting no sensor keeps
                    // whatever enabled state the previous selection produced.
                    if (args.Sensor != null)
                    {
                        UpdateStatePanel();
                    }
                }, DispatcherPriority.Normal);
            };

            this.valueByDefault = new SimpleCommand<object, object>(x => CanExecuteValueByDefaultCommand, x => ExecuteValueByDefaultCommand());
        }

        // return the panel isEnable
        private void UpdateStatePanel()
        {
            // The OR short-circuits, so the panel is enabled as soon as one word exists; for
            // example, a sensor with only word 3 still gets an enabled panel. It is disabled only
            // when all four words are missing.
            if (ParameterService.ParameterExists(EcuNameWord1ParamIndex) || (ParameterService.ParameterExists(EcuNameWord2ParamIndex))
                || (ParameterService.ParameterExists(EcuNameWord3ParamIndex)) || (ParameterService.ParameterExists(EcuNameWord4ParamIndex)))
            {
                IsSettingStateEnabled = true;
                return;
            }
            IsSettingStateEnabled = false;
        }

        #region ADCAvg

        public IntParameterUpDownEditorViewModel EcuNameWord1
        {
            get
            {
                return this.ecuNameWord1;
            }

            set
            {
                // Re-assigning the same editor returns without notifying. A different editor
                // instance replaces the old one and raises PropertyChanged so that bindings pick
                // it up.
                if (this.ecuNameWord1 == value)
                {
                    return;
                }

                this.ecuNameWord1 = value;
                this.NotifyPropertyChanged(ecuNameWord1_EventArgs);
            }
        }

        public IntParameterUpDownEditorViewModel EcuNameWord2
        {
            get
            {
                return this.ecuNameWord2;
            }

            set
            {
                if (this.ecuNameWord2 == value)
                {
                    return;
                }

                this.ecuNameWord2 = value;
                this.NotifyPropertyChanged(ecuNameWord2_EventArgs);
            }
        }

        public IntParameterUpDownEditorViewModel EcuNameWord3
        {
            get
            {
                return this.ecuNameWord3;
            }

            set
            {
                if (this.ecuNameWord3 == value)
                {
                    return;
                }

                this.ecuNameWord3 = value;
                this.NotifyPropertyChanged(ecuNameWord3_EventArgs);
            }
        }
        public IntParameterUpDownEditorViewModel EcuNameWord4
        {
            get
            {
                return this.ecuNameWord4;
            }

            set
            {
                if (this.ecuNameWord4 == value)
                {
                    return;
                }

                this.ecuNameWord4 = value;
                this.NotifyPropertyChanged(ecuNameWord4_EventArgs);
            }
        }

        #endregion 
        #region ValueByDefault

        /// <summary>
        /// Exposed for binding. CanExecuteValueByDefaultCommand is a constant true, so the command
        /// can run even when no word exists; in that case it does nothing.
        /// </summary>
        public SimpleCommand<object, object> ValueByDefault => valueByDefault;

        private bool CanExecuteValueByDefaultCommand => true;

        private void ExecuteValueByDefaultCommand()
        {
            // Each word is tested and reset on its own, in order from 1 to 4. A missing word is
            // skipped rather than stopping the rest, so a sensor with only some of the words still
            // gets those words reset.
            if (ParameterService.ParameterExists(EcuNameWord1ParamIndex))
            {
                ParameterService.ApplyDefaultValue(EcuNameWord1ParamIndex);
            }
            if (ParameterService.ParameterExists(EcuNameWord2ParamIndex))
            {
                ParameterService.ApplyDefaultValue(EcuNameWord2ParamIndex);
            }
            if (ParameterService.ParameterExists(EcuNameWord3ParamIndex))
            {
                ParameterService.ApplyDefaultValue(EcuNameWord3ParamIndex);
            }
            if (ParameterService.ParameterExists(EcuNameWord4ParamIndex))
            {
                ParameterService.ApplyDefaultValue(EcuNameWord4ParamIndex);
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
        /// Created once per class from property expressions, so each setter reuses the same
        /// argument instance instead of allocating one per notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs ecuNameWord1_EventArgs = ObservableHelper.CreateArgs<EcuNameViewModel>(x => x.EcuNameWord1);

        private IntParameterUpDownEditorViewModel ecuNameWord1;
        private static readonly PropertyChangedEventArgs ecuNameWord2_EventArgs = ObservableHelper.CreateArgs<EcuNameViewModel>(x => x.EcuNameWord2);

        private IntParameterUpDownEditorViewModel ecuNameWord2;
        private static readonly PropertyChangedEventArgs ecuNameWord3_EventArgs = ObservableHelper.CreateArgs<EcuNameViewModel>(x => x.EcuNameWord3);

        private IntParameterUpDownEditorViewModel ecuNameWord3;

        private static readonly PropertyChangedEventArgs ecuNameWord4_EventArgs = ObservableHelper.CreateArgs<EcuNameViewModel>(x => x.EcuNameWord4);

        private IntParameterUpDownEditorViewModel ecuNameWord4;
        #endregion
        #region Property valueByDefault

        private SimpleCommand<object, object> valueByDefault;


        #endregion
        #region Property isSettingStateEnabled

        /// <summary>
        /// Shared by every instance for IsSettingStateEnabled notifications.
        /// </summary>
        private static readonly PropertyChangedEventArgs isSettingStateEnabledEventArgs = ObservableHelper.CreateArgs<EcuNameViewModel>(x => x.IsSettingStateEnabled);

        private bool isSettingStateEnabled;


        #endregion
    }
}
