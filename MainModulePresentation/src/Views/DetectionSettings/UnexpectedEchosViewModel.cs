/*
 * Builds the unexpected echoes panel from two double editors for the background and foreground
 * limits and a bool editor for the use of farther echoes, each bound to a fixed parameter address.
 * A sensor selection is handled on the UI dispatcher. It decides whether the panel shows and turns
 * the graph limits off. Toggling IsShowGroundLimits passes the new value to mediator listeners.
 * The reset command restores defaults only for the parameters the service reports as existing.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.DetectionSettings
{
    /// <summary>
    /// Unexpected echoes panel: foreground and background limits and the use of farther echoes.
    /// Showing the limits draws them on the graph.
    /// </summary>
    [CLSCompliant(false)]
    public class UnexpectedEchosViewModel : ViewModel.ViewModelBase
    {
        private static readonly PropertyChangedEventArgs showUnexpectedEchosPanelEventArgs = ObservableHelper.CreateArgs<UnexpectedEchosViewModel>(x => x.ShowUnexpectedEchosPanel);
        private static readonly PropertyChangedEventArgs isShowGroundLimitsEventArgs = ObservableHelper.CreateArgs<UnexpectedEchosViewModel>(x => x.IsShowGroundLimits);

        /// <summary>
        /// Starts false, so the panel stays hidden until the first sensor selection evaluates it.
        /// </summary>
        private bool showUnexpectedEchosPanel;
        private bool isShowGroundLimits;
        private SimpleCommand<object, object> unexpectedEchosByDefault;

        public UnexpectedEchosViewModel(IMessageBoxService msgBoxService,
            MainModulePresentation.Views.Graph.GraphViewModel graphViewModel,
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IParametersService TSFparametersService,
            ILogService logService)
            : base(msgBoxService, logService)
        {
            // Addresses are set first because the editors below are built from them and the reset
            // command reads them later.
            BackgroundLimitParam = ParameterId.BackgroundLimit;
            ForegroundLimitParam = ParameterId.ForegroundLimit;
            UseFartherEchoesParam = ParameterId.UseFartherEchoes;

            BackgroundLimit = new DoubleParameterUpDownEditorViewModel(BackgroundLimitParam, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            // Each limit editor registers the other limit's address as associated; the farther
            // echoes editor registers none.
            BackgroundLimit.AssociatedParameters.Add(ForegroundLimitParam);
            ForegroundLimit = new DoubleParameterUpDownEditorViewModel(ForegroundLimitParam, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            ForegroundLimit.AssociatedParameters.Add(BackgroundLimitParam);
            UseFartherEchoes = new BoolParameterEditorViewModel(UseFartherEchoesParam, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);

            // Assigned before the subscription below, and the handler reads this property when it
            // runs, not when it is attached.
            ParameterService = paramService;

            projectService.SensorSelected += (sender, args) => UIDispatcherHelper.InvokeAsync(() =>
            {
                // Needs a sensor and both limit parameters. The farther echoes parameter is not
                // checked, so the panel can show without it.
                ShowUnexpectedEchosPanel = args.Sensor != null
                    && ParameterService.ParameterExists(BackgroundLimitParam)
                    && ParameterService.ParameterExists(ForegroundLimitParam);
                // Every selection, including a null sensor, turns the graph limits off; the
                // mediator message goes out only if they were on.
                IsShowGroundLimits = false;
            }, DispatcherPriority.Normal);

            // Always enabled; parameters that do not exist are skipped inside the execute method.
            unexpectedEchosByDefault = new SimpleCommand<object, object>(x => true, x => ExecuteUnexpectedEchosByDefaultCommand());
        }

        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// Addresses read by the detection settings tab to count changes.
        /// </summary>
        public int BackgroundLimitParam { get; private set; }
        public int ForegroundLimitParam { get; private set; }
        public int UseFartherEchoesParam { get; private set; }

        public DoubleParameterUpDownEditorViewModel BackgroundLimit { get; private set; }
        public DoubleParameterUpDownEditorViewModel ForegroundLimit { get; private set; }
        public BoolParameterEditorViewModel UseFartherEchoes { get; private set; }

        public bool ShowUnexpectedEchosPanel
        {
            get { return showUnexpectedEchosPanel; }
            set
            {
                // The early return keeps repeated selections from raising a notification when
                // visibility is unchanged.
                if (showUnexpectedEchosPanel == value)
                    return;

                showUnexpectedEchosPanel = value;
                NotifyPropertyChanged(showUnexpectedEchosPanelEventArgs);
            }
        }

        /// <summary>
        /// Shows or hides the foreground and background limits on the graph.
        /// </summary>
        public bool IsShowGroundLimits
        {
            get { return isShowGroundLimits; }
            set
            {
                if (isShowGroundLimits == value)
                    return;

                isShowGroundLimits = value;
                NotifyPropertyChanged(isShowGroundLimitsEventArgs);
                // Sent after the local notification and only on a real change, so listeners never
                // get the same flag twice in a row.
                Mediator.Instance.NotifyColleagues(MediatorMessages.ShowGroundLimits, value);
            }
        }

        public SimpleCommand<object, object> UnexpectedEchosByDefault
        {
            get { return unexpectedEchosByDefault; }
        }

        private void ExecuteUnexpectedEchosByDefaultCommand()
        {
            // Each address is checked on its own, so a missing one does not stop the others from
            // being reset.
            foreach (var param in new[] { BackgroundLimitParam, ForegroundLimitParam, UseFartherEchoesParam })
            {
                if (ParameterService.ParameterExists(param))
                {
                    ParameterService.ApplyDefaultValue(param);
                }
            }
        }
    }
}
