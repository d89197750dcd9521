/*
 * View model for an ECU-name panel of four integer up-down editors bound to parameters 168, 170,
 * 172 and 174, one per name word, with a command that restores all four to their defaults.
 * ShowParamPanel begins false. isVisibility_PanelView_EcuName recomputes it whenever any parameter
 * changes or a non-null sensor is selected, and each recompute is posted through
 * UIDispatcherHelper at Normal priority. Every property setter skips notification when the new
 * value equals the current one and otherwise raises PropertyChanged with args cached in a static
 * field.
 */
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.CAN_J1939_Parameters
{
    [System.CLSCompliant(false)]
    public class J1939_EcuNameViewModel : ViewModelBase
    {
        #region Service

        public IParameterService ParameterService { get; private set; }

        public IProjectService ProjectService { get; private set; }

        #endregion

        #region Constructor
        public J1939_EcuNameViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, Service.ILogService logService) : base(msgBoxService, logService)
        {
            // The word indexes step by two; they are assigned first because each editor built
            // below takes its index at construction.
            EcuNameWord1ParamIndex = 168;
            EcuNameWord2ParamIndex = 170;
            EcuNameWord3ParamIndex = 172;
            EcuNameWord4ParamIndex = 174;

            ParameterService = paramService;
            ProjectService = projectService;

            // Starts hidden; nothing evaluates visibility until one of the two events below
            // arrives.
            ShowParamPanel = false;

            // All four editors share the same services and a Step of 1, differing only in the
            // parameter index they edit.
            EcuNameWord1 = new IntParameterUpDownEditorViewModel(EcuNameWord1ParamIndex,  MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
            { Step = 1 };
            EcuNameWord2 = new IntParameterUpDownEditorViewModel(EcuNameWord2ParamIndex,  MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
            { Step = 1 };
            EcuNameWord3 = new IntParameterUpDownEditorViewModel(EcuNameWord3ParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
            { Step = 1 };
            EcuNameWord4 = new IntParameterUpDownEditorViewModel(EcuNameWord4ParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
            { Step = 1 };

            //mise a jour de la visibilité apres les changement de paramètres
            paramService.ParameterChanged += (sender, args) =>
            {
                // Any parameter change triggers this, including ones unrelated to the four name
                // words, so visibility always follows the service's current rule.
                UIDispatcherHelper.InvokeAsync(() =>
                {
                   UpdateVisibilityPanelView();
                }, System.Windows.Threading.DispatcherPriority.Normal);
            };

            //mise a jour de la visibilité apres les changement de paramètres
            projectService.SensorSelected += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    // The sensor is checked only when the posted action runs; a null sensor skips
                    // the update and keeps the previous visibility.
                    if (args.Sensor != null)
                            UpdateVisibilityPanelView();
                }, System.Windows.Threading.DispatcherPriority.Normal);
            };

            //valuer par défaut du périférique
            valueByDefault = new SimpleCommand<object, object>(x => CanExecuteValueByDefaultCommand, x => ExecuteValueByDefaultCommand());
        }
        #endregion

        #region internal methode

        /// <summary>
        /// Met à jour la visibilité du panel d'affichage
        /// EcuName1
        /// EcuName2
        /// EcuName3
        /// EcuName4
        /// </summary>
        private void UpdateVisibilityPanelView()
        {
            // Visibility is decided by the parameter service alone; the setter ignores the
            // assignment when the result has not changed.
            ShowParamPanel = ParameterService.isVisibility_PanelView_EcuName();
        }
        #endregion

        #region View model properties

        private IntParameterUpDownEditorViewModel ecuNameWord1;
        public IntParameterUpDownEditorViewModel EcuNameWord1
        {
            get { return ecuNameWord1; }
            set
            {
                // Reassigning the current editor does nothing and raises no PropertyChanged.
                if (ecuNameWord1 == value)
                    return;
                ecuNameWord1 = value;
                NotifyPropertyChanged(ecuNameWord1_EventArgs);
            }
        }
        /// <summary>
        /// Created once for the type from the property expression; the fields for EcuNameWord2 to
        /// EcuNameWord4 below follow the same pattern.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs ecuNameWord1_EventArgs = ObservableHelper.CreateArgs<J1939_EcuNameViewModel>(x => x.EcuNameWord1);

        private IntParameterUpDownEditorViewModel ecuNameWord2;
        public IntParameterUpDownEditorViewModel EcuNameWord2
        {
            get { return ecuNameWord2; }
            set
            {
                if (ecuNameWord2 == value)
                    return;
                ecuNameWord2 = value;
                NotifyPropertyChanged(ecuNameWord2_EventArgs);
            }
        }
        private static readonly System.ComponentModel.PropertyChangedEventArgs ecuNameWord2_EventArgs = ObservableHelper.CreateArgs<J1939_EcuNameViewModel>(x => x.EcuNameWord2);

        private IntParameterUpDownEditorViewModel ecuNameWord3;
        public IntParameterUpDownEditorViewModel EcuNameWord3
        {
            get { return ecuNameWord3; }
            set
            {
                if (ecuNameWord3 == value)
                    return;
                ecuNameWord3 = value;
                NotifyPropertyChanged(ecuNameWord3_EventArgs);
            }
        }
        private static readonly System.ComponentModel.PropertyChangedEventArgs ecuNameWord3_EventArgs = ObservableHelper.CreateArgs<J1939_EcuNameViewModel>(x => x.EcuNameWord3);

        private IntParameterUpDownEditorViewModel ecuNameWord4;
        public IntParameterUpDownEditorViewModel EcuNameWord4
        {
            get { return ecuNameWord4; }
            set
            {
                if (ecuNameWord4 == value)
                    return;
                ecuNameWord4 = value;
                NotifyPropertyChanged(ecuNameWord4_EventArgs);
            }
        }
        private static readonly System.ComponentModel.PropertyChangedEventArgs ecuNameWord4_EventArgs = ObservableHelper.CreateArgs<J1939_EcuNameViewModel>(x => x.EcuNameWord4);

        #region Value by default

        private readonly SimpleCommand<object, object> valueByDefault;
        public SimpleCommand<object, object> ValueByDefault
        {
            get
            {
                return valueByDefault;
            }
        }

        /// <summary>
        /// Constant true, so the reset command stays enabled even when none of the four parameters
        /// exists.
        /// </summary>
        private bool CanExecuteValueByDefaultCommand
        {
            get { return true; }
        }

        /// <summary>
        /// Resets words 1 to 4 in order, each guarded by ParameterExists, so a missing parameter is
        /// skipped and the rest are still reset; with none present the command does nothing.
        /// </summary>
        private void ExecuteValueByDefaultCommand()
        {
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

        /// <summary>
        /// Private setters assigned only in the constructor; the editors received these values when
        /// they were built, so a later change here would not affect them.
        /// </summary>
        public int EcuNameWord1ParamIndex { get; private set; }
        public int EcuNameWord2ParamIndex { get; private set; }
        public int EcuNameWord3ParamIndex { get; private set; }
        public int EcuNameWord4ParamIndex { get; private set; }

        #region Visibilité

        private bool showParamPanel;
        public bool ShowParamPanel
        {
            get
            {
                return showParamPanel;
            }
            set
            {
                // Only a real change of visibility reaches the view, so repeated events that
                // compute the same answer raise no notification.
                if (showParamPanel == value)
                    return;
                showParamPanel = value;
                NotifyPropertyChanged(showParamPanelEventArgs);
            }
        }
        /// <summary>
        /// Shared static args for ShowParamPanel notifications, built once from the lambda that
        /// names the property.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs showParamPanelEventArgs = ObservableHelper.CreateArgs<J1939_EcuNameViewModel>(x => x.ShowParamPanel);

        #endregion
        #endregion
    }
}
