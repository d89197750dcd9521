/*
 * Presents a single integer parameter, the burst period, as an up/down editor and offers a command
 * that resets that parameter to its default. The constructor stores the parameter id, builds the
 * editor for it, keeps the parameter and project services, and creates the command. The editor and
 * the command both act on the id in parameterBurstPeriodNumber. The command asks the parameter
 * service whether that id exists before applying its default.
 */
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System.ComponentModel;
using System.Windows.Threading;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.AdvancedParameters
{
    [System.CLSCompliant(false)]
    public  class BurstCountViewModel : ViewModelBase
    {
        private IntParameterUpDownEditorViewModel burstPeriodNumber;
        private SimpleCommand<object, object> burstCountByDefault;

        /// <summary>
        /// Kept so the default command can check for and reset the parameter after the constructor
        /// has finished.
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        public IProjectService ProjectService { get; private set; }
        /// <summary>
        /// Set once in the constructor from ParameterId.BurstPeriodNumber; the editor and the
        /// default command both read it, so they always act on the same parameter.
        /// </summary>
        public int parameterBurstPeriodNumber { get; private set; }


        public BurstCountViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            // Burst Period
            parameterBurstPeriodNumber = ParameterId.BurstPeriodNumber;
            // The editor is bound to parameter 72, so the parent tab can match change events
            // against this address.
            BurstPeriodNumber = new IntParameterUpDownEditorViewModel(parameterBurstPeriodNumber, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            ParameterService = paramService;
            ProjectService = projectService;

            paramService.ParameterChanged += (sender, args) =>
            {
                // Both handlers post empty work to the dispatcher and have no effect on state.
                UIDispatcherHelper.InvokeAsync(() =>
                {

                }, DispatcherPriority.Normal);
            };
            projectService.SensorSelected += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {

                }, DispatcherPriority.Normal);
            };
            // The can-execute check always returns true, so the command stays enabled; whether
            // anything changes is decided inside the execute method.
            burstCountByDefault = new SimpleCommand<object, object>(x => this.CanExecuteBurstCountByDefaultCommand, x => this.ExecuteBurstCountByDefaultCommand());
        }


        /// <summary>
        /// Created once for the type and reused for every BurstPeriodNumber notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs burstPeriodNumberEventArgs = ObservableHelper.CreateArgs<BurstCountViewModel>(x => x.BurstPeriodNumber);
        public IntParameterUpDownEditorViewModel BurstPeriodNumber
        {
            get
            {
                return this.burstPeriodNumber;
            }
            set
            {
                // This is a reference comparison, so assigning the same editor instance again
                // raises no change notification.
                if (this.burstPeriodNumber != value)
                {
                    this.burstPeriodNumber = value;
                    base.NotifyPropertyChanged(burstPeriodNumberEventArgs);
                }
            }
        }

        public SimpleCommand<object, object> BurstCountByDefault { get { return this.burstCountByDefault; } }

        private bool CanExecuteBurstCountByDefaultCommand { get { return true; } }

        private void ExecuteBurstCountByDefaultCommand()
        {
            // The default is applied only if the connected sensor exposes parameter 72.
            if (ParameterService.ParameterExists(parameterBurstPeriodNumber))
            {
                ParameterService.ApplyDefaultValue(parameterBurstPeriodNumber);
            }
        }
    }
}
