/*
 * Backs a settings panel of three integer up-down editors, each bound to a parameter by a fixed
 * index (178, 179, 180), plus a command that resets those parameters to their defaults. The view
 * model builds the editors in its constructor from the injected services. It subscribes to the
 * parameter service's change event and the project service's sensor-selection event. Both handlers
 * queue work on the UI dispatcher that asks the parameter service whether the panel should be
 * visible, and store the answer in ShowParamPanel. Property setters raise change notifications
 * with static, precomputed event args. J1939_InstanceView is the panel's code-behind.
 */
namespace MainModulePresentation.Views.CAN_J1939_Parameters
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Cinch;
    using System.Windows.Threading;

    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using ALVATRO.ToolPattern.Parameters;

    using MainModulePresentation.Control;
    using MainModulePresentation.Helper;
    using MainModulePresentation.Service;
    using MainModulePresentation.ViewModel;

    [CLSCompliant(false)]
    public class J1939_InstanceViewModel : ViewModelBase
    {

        /// <summary>
        /// Static EventArgs
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1805:DoNotInitializeUnnecessarily",
            Justification = "The static constructor is used to create manually the ObservableHelper arguments.")]
        private static readonly PropertyChangedEventArgs vehiculeSystemInstance_EventArgs = ObservableHelper.CreateArgs<J1939_InstanceViewModel>(x => x.VehiculeSystemInstance);

        /// <summary>
        /// Static EventArgs
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1805:DoNotInitializeUnnecessarily",
            Justification = "The static constructor is used to create manually the ObservableHelper arguments.")]
        private static readonly PropertyChangedEventArgs functionInstance_EventArgs = ObservableHelper.CreateArgs<J1939_InstanceViewModel>(x => x.FunctionInstance);

        /// <summary>
        ///  Static EventArgs
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1805:DoNotInitializeUnnecessarily",
            Justification = "The static constructor is used to create manually the ObservableHelper arguments.")]
        private static readonly PropertyChangedEventArgs ecuInstance_EventArgs = ObservableHelper.CreateArgs<J1939_InstanceViewModel>(x => x.EcuInstance);

        /// <summary>
        ///  Static EventArgs
        /// </summary>
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1805:DoNotInitializeUnnecessarily",
            Justification = "The static constructor is used to create manually the ObservableHelper arguments.")]
        private static readonly PropertyChangedEventArgs showParamPanelEventArgs = ObservableHelper.CreateArgs<J1939_InstanceViewModel>(x => x.ShowParamPanel);

        /// <summary>
        /// Kept after construction so UpdateVisibilityPanelView and the default-value command can
        /// query and reset parameters.
        /// </summary>
        public IParameterService ParameterService { get; private set; }
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Parameter indices set once in the constructor; each one is shared by its editor and by
        /// ExecuteValueByDefaultCommand, so changing an index changes both what the editor edits
        /// and what the reset command touches.
        /// </summary>
        public int VehiculeSystemInstanceParamIndex { get; private set; }
        public int FunctionInstanceParamIndex { get; private set; }
        public int EcuInstanceParamIndex { get; private set; }

        public J1939_InstanceViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            VehiculeSystemInstanceParamIndex = 178;
            FunctionInstanceParamIndex = 179;
            EcuInstanceParamIndex = 180;

            ParameterService = paramService;          
            ProjectService = projectService;

            // Starts hidden, and nothing here evaluates visibility at construction. It becomes
            // true only after a ParameterChanged event, or a SensorSelected event with a non-null
            // sensor, leads UpdateVisibilityPanelView to set it.
            ShowParamPanel = false;

            // Each editor receives its own parameter index and the same set of services, and moves
            // its value by 1 per step.
            VehiculeSystemInstance = new IntParameterUpDownEditorViewModel(VehiculeSystemInstanceParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };
            FunctionInstance = new IntParameterUpDownEditorViewModel(FunctionInstanceParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };
            EcuInstance      = new IntParameterUpDownEditorViewModel(EcuInstanceParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService) { Step = 1 };

            // Every parameter change, whichever index it concerns, re-evaluates visibility. The
            // work is queued asynchronously on the UI dispatcher at Normal priority, so the
            // handler returns without waiting for the update.
            paramService.ParameterChanged += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    UpdateVisibilityPanelView();
                }, DispatcherPriority.Normal);
            };
            projectService.SensorSelected += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    // The null check runs inside the dispatched callback, so a selection event
                    // carrying no sensor leaves ShowParamPanel unchanged.
                    if (args.Sensor != null)
                    {
                        UpdateVisibilityPanelView();
                    }
                }, DispatcherPriority.Normal);
            };

            // Both delegates ignore the command parameter; CanExecute always yields true, so the
            // command is never disabled.
            valueByDefault = new SimpleCommand<object, object>(
                            x => this.CanExecuteValueByDefaultCommand,
                            x => this.ExecuteValueByDefaultCommand());
        }

        /// <summary>
        /// Synchronized the UI with the parameter value
        /// </summary>
        private void UpdateVisibilityPanelView()
        {
            // The parameter service alone decides visibility; the setter raises PropertyChanged
            // only when the result differs from the current value.
            ShowParamPanel = ParameterService.isVisibility_PanelView_J1939Instance();
        }

        #region Property
        public IntParameterUpDownEditorViewModel VehiculeSystemInstance
        {
            get { return vehiculeSystemInstance; }
            set
            {
                // This is a reference comparison, so assigning the same editor instance again
                // raises no notification.
                if (vehiculeSystemInstance == value) { return; }
                vehiculeSystemInstance = value;
                // Reuses the static args built once for this property instead of allocating new
                // PropertyChangedEventArgs on every change.
                NotifyPropertyChanged(vehiculeSystemInstance_EventArgs);
            }
        }
        private IntParameterUpDownEditorViewModel vehiculeSystemInstance;

        public IntParameterUpDownEditorViewModel FunctionInstance
        {
            get { return functionInstance; }
            set
            {
                if (functionInstance == value) { return; }
                functionInstance = value;
                NotifyPropertyChanged(functionInstance_EventArgs);
            }
        }
        private IntParameterUpDownEditorViewModel functionInstance;

        public IntParameterUpDownEditorViewModel EcuInstance
        {
            get { return ecuInstance; }
            set
            {
                if (ecuInstance == value) { return; }
                ecuInstance = value;
                NotifyPropertyChanged(ecuInstance_EventArgs);
            }
        }
        private IntParameterUpDownEditorViewModel ecuInstance;

        #endregion Property

        #region ReturnToDefaultValue

        /// <summary>
        /// Defines the ValueByDefault command
        /// </summary>
        public SimpleCommand<object, object> ValueByDefault
        {
            get { return valueByDefault; }
        }
        private SimpleCommand<object, object> valueByDefault;

        /// <summary>
        /// Check if the command ValueByDefault can be executed
        /// </summary>
        private bool CanExecuteValueByDefaultCommand
        {
            get { return true; }
        }

        /// <summary>
        /// Execute the command ValueByDefault
        /// </summary>
        private void ExecuteValueByDefaultCommand()
        {
            // Each index is reset only if the parameter service reports that it exists, so a
            // missing parameter is skipped rather than passed to ApplyDefaultValue. The three
            // resets run in order: vehicle system, function, ECU.
            if (ParameterService.ParameterExists(VehiculeSystemInstanceParamIndex))
            {
                ParameterService.ApplyDefaultValue(VehiculeSystemInstanceParamIndex);
            }

            if (ParameterService.ParameterExists(FunctionInstanceParamIndex))
            {
                ParameterService.ApplyDefaultValue(FunctionInstanceParamIndex);
            }

            if (ParameterService.ParameterExists(EcuInstanceParamIndex))
            {
                ParameterService.ApplyDefaultValue(EcuInstanceParamIndex);
            }
        }

        #endregion ReturnToDefaultValue

        #region Syncronized Window

        /// <summary>
        /// Assigned only by the constructor's initial false and by UpdateVisibilityPanelView.
        /// </summary>
        public bool ShowParamPanel
        {
            get { return showParamPanel; }
            set
            {
                if (showParamPanel == value) { return; }
                showParamPanel = value;
                NotifyPropertyChanged(showParamPanelEventArgs);
            }
        }
        private bool showParamPanel;

        #endregion Syncronized Window
    }

    public partial class J1939_InstanceView : SettingPanelViewItem
    {
        /// <summary>
        /// Only loads the XAML content; no data context is assigned here.
        /// </summary>
        public J1939_InstanceView()
        {
            InitializeComponent();
        }
    }
}
