/*
 * View model for a panel of two integer up-down editors bound to parameters 176 and 177, used here
 * as the source and destination addresses, plus a command that restores both to their defaults.
 * ShowParamPanel starts false. The parameter service recomputes it each time any parameter changes
 * or a non-null sensor is selected, and both handlers post that recompute through
 * UIDispatcherHelper at Normal priority rather than running it inline. Setters raise
 * PropertyChanged only when the value differs, using event args cached in static fields.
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
    public class J1939_AddressesViewModel : ViewModelBase
    {
        #region Service

        public IParameterService ParameterService { get; private set; }

        public IProjectService ProjectService { get; private set; }

        #endregion

        #region Constructor

        public J1939_AddressesViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, Service.ILogService logService) : base(msgBoxService, logService)
        {
            // The indexes must be set before the editors below are built, because each editor
            // receives its index once at construction.
            SourceAddParamIndex = 176;
            DestAddParamIndex = 177;

            ParameterService = paramService;
            ProjectService = projectService;

            // Hidden until the first parameter change or sensor selection runs
            // UpdateVisibilityPanelView.
            ShowParamPanel = false;

            Src_address = new IntParameterUpDownEditorViewModel(SourceAddParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
            { Step = 1 };
            Dst_address = new IntParameterUpDownEditorViewModel(DestAddParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
            { Step = 1 };

            //mise a jour de la visibilité apres les changement de paramètres
            paramService.ParameterChanged += (sender, args) =>
            {
                // Fires on a change to any parameter, not only 176 or 177, so every edit
                // re-evaluates the panel visibility.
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
                    // Checked inside the posted action; a null sensor leaves ShowParamPanel at its
                    // last value instead of hiding the panel.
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
        /// </summary>
        private void UpdateVisibilityPanelView()
        {
            // The rule belongs entirely to the parameter service; assigning an unchanged result
            // raises no notification.
            ShowParamPanel = ParameterService.isVisibility_PanelView_J1939Address();
        }
        #endregion

        #region View model properties

        private IntParameterUpDownEditorViewModel src_address;
        public IntParameterUpDownEditorViewModel Src_address
        {
            get { return src_address; }
            set
            {
                if (src_address == value)
                    return;
                src_address = value;
                NotifyPropertyChanged(src_addressEventArgs);
            }
        }
        /// <summary>
        /// Built once per type from the property expression and shared by every instance, so each
        /// notification reuses the same args object.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs src_addressEventArgs = ObservableHelper.CreateArgs<J1939_AddressesViewModel>(x => x.Src_address);

        private IntParameterUpDownEditorViewModel dst_address;
        public IntParameterUpDownEditorViewModel Dst_address
        {
            get { return dst_address; }
            set
            {
                if (dst_address == value)
                    return;
                dst_address = value;
                NotifyPropertyChanged(dst_addressEventArgs);
            }
        }
        private static readonly System.ComponentModel.PropertyChangedEventArgs dst_addressEventArgs = ObservableHelper.CreateArgs<J1939_AddressesViewModel>(x => x.Dst_address);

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
        /// Always true, so the bound ValueByDefault command is never disabled.
        /// </summary>
        private bool CanExecuteValueByDefaultCommand
        {
            get { return true; }
        }

        private void ExecuteValueByDefaultCommand()
        {
            // Each index is reset only if the service has it, so a missing source parameter does
            // not block resetting the destination; the source is handled first.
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

        /// <summary>
        /// Set only in the constructor; changing them afterwards would not affect the editors,
        /// which were given these values when they were built.
        /// </summary>
        public int SourceAddParamIndex { get; private set; }
        public int DestAddParamIndex { get; private set; }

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
                if (showParamPanel == value)
                    return;
                showParamPanel = value;
                NotifyPropertyChanged(showParamPanelEventArgs);
            }
        }
        private static readonly System.ComponentModel.PropertyChangedEventArgs showParamPanelEventArgs = ObservableHelper.CreateArgs<J1939_AddressesViewModel>(x => x.ShowParamPanel);

        #endregion
        #endregion
    }
}
