/*
 * Exposes the echo-filter device parameter as one integer up-down editor, plus a command that
 * resets it to its default value. The editor does its own reading and writing through the services
 * handed to it, while this class keeps the parameter service for the reset command. The command is
 * always enabled and does nothing when the current sensor has no echo-filter parameter, so it is
 * safe to bind before any sensor is chosen.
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

namespace MainModulePresentation.Views.AdvancedParameters
{
    [CLSCompliant(false)]
    public class EchoFilterViewModel : MainModulePresentation.ViewModel.ViewModelBase
    {
        private IntParameterUpDownEditorViewModel echoFilter;
        public IntParameterUpDownEditorViewModel EchoFilter
        {
            get
            {
                return echoFilter;
            }
            set
            {
                if (echoFilter == value) return;
                echoFilter = value;
                NotifyPropertyChanged(echoFilterEventArgs);
            }
        }

        private static readonly PropertyChangedEventArgs echoFilterEventArgs = ObservableHelper.CreateArgs<EchoFilterViewModel>(x => x.EchoFilter);

        public IParameterService ParameterService { get; private set; }
        public IProjectService ProjectService { get; private set; }
        public int parameterEchoFilter { get; private set; }

        /// <summary>
        /// The child editor receives paramService directly, so it works even though
        /// ParameterService is assigned only after it is built.
        /// </summary>
        public EchoFilterViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, ILogService logService) : base(msgBoxService, logService)
        {
            // The parameter id is stored once and shared by the editor and the reset command, so
            // both always act on the same parameter.
            parameterEchoFilter = ParameterId.EchoFilter;

            // ECHO_FILTER
            EchoFilter = new IntParameterUpDownEditorViewModel(parameterEchoFilter, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);

            ParameterService = paramService;

            ProjectService = projectService;

            paramService.ParameterChanged += (sender, args) => UIDispatcherHelper.InvokeAsync(() => { }, DispatcherPriority.Normal);
            projectService.SensorSelected += (sender, args) => UIDispatcherHelper.InvokeAsync(() => { }, DispatcherPriority.Normal);

            echoFilterByDefault = new SimpleCommand<object, object>(x => CanExecuteEchoFilterByDefaultCommand, x => ExecuteEchoFilterByDefaultCommand());
        }

        private SimpleCommand<object, object> echoFilterByDefault;

        public SimpleCommand<object, object> EchoFilterByDefault
        {
            get { return echoFilterByDefault; }
        }

        private bool CanExecuteEchoFilterByDefaultCommand
        {
            get
            {                
                return true;
            }
        }

        /// <summary>
        /// ApplyDefaultValue is called only when the parameter exists; the editor is then expected
        /// to pick up the new value through the parameter service.
        /// </summary>
        private void ExecuteEchoFilterByDefaultCommand()
        {
            if (ParameterService.ParameterExists(parameterEchoFilter))
            {
                ParameterService.ApplyDefaultValue(parameterEchoFilter);
            }
        }
    }
}
