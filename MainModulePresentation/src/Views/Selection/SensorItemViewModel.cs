/*
 * Wraps one Sensor as an item of the sensor selection list and offers a command that opens an
 * information popup for it. The constructor stores the services that popup needs. The command
 * fetches the full sensor record by its Reference and hands it to a new InformationPopupViewModel.
 * Errors during lookup or display are logged and passed to TreatException instead of leaving the
 * command.
 */
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.Views.Selection
{
    /// <summary>
    /// Item view model; Sensor holds the sensor passed in at construction.
    /// </summary>
    [SuppressMessage("upa_lint", "UPA002: C# interop. Wrapping DataModel entities is not really required.")]
    [CLSCompliant(false)]
    public class SensorItemViewModel : ViewModelBase
    {
        private readonly IPopupService popupService;
        private readonly IProjectService projectService;
        private readonly ISensorSearchService searchService;
        private readonly IParameterService paramService;
        private readonly IConfigurationProvider configuration;
        private Sensor sensor;
        private SimpleCommand<object, object> showInfoCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorItemViewModel"/> class.
        /// </summary>
        public SensorItemViewModel(
            IMessageBoxService msgBoxService,
            IPopupService popupService,
            IProjectService projectService,
            ISensorSearchService searchService,
            IParameterService paramService,
            IConfigurationProvider config,
            Sensor item,
            ILogService logService)
            : base(msgBoxService, logService)
        {
            Sensor = item;
            this.popupService = popupService;
            this.projectService = projectService;
            this.searchService = searchService;
            this.paramService = paramService;
            // Kept only to pass on to the popup view model.
            configuration = config;

            // Can always execute; the action opens the information popup.
            showInfoCommand = new SimpleCommand<object, object>(x => CanExecuteShowInfoCommand, x => ExecuteShowInfoCommand());
        }

        /// <summary>
        /// Gets the sensor.
        /// </summary>
        public Sensor Sensor
        {
            get
            {
                return sensor;
            }

            set
            {
                // Assigning the same sensor returns early, so no change notification is raised.
                if (sensor == value)
                {
                    return;
                }

                sensor = value;
                NotifyPropertyChanged(sensorEventArgs);
            }
        }

        /// <summary>
        /// Gets the ShowInfo command.
        /// </summary>
        public SimpleCommand<object, object> ShowInfoCommand
        {
            get
            {
                return showInfoCommand;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the Show info command can be executed.
        /// </summary>
        private bool CanExecuteShowInfoCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// ShowInfo Command action.
        /// </summary>
        private void ExecuteShowInfoCommand()
        {
            try
            {
                // GetFullSensor is called by Reference on every run, so each popup gets its own
                // lookup and its own InformationPopupViewModel.
                popupService.ShowPopup<InformationPopupViewModel>(typeof(InformationPopupView), new InformationPopupViewModel(MessageBoxService, projectService, paramService, searchService.GetFullSensor(Sensor.Reference), configuration, LogService), null);
            }
            catch (Exception exception)
            {
                // The exception is logged first and then passed to TreatException; the command
                // does not rethrow it.
                Logger.Error(2u, "ShowInfoCommand Error", null, exception);
                TreatException(exception);
            }
        }

        #region Property definition
        /// <summary>
        /// Created once and reused for each Sensor change notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs sensorEventArgs = ObservableHelper.CreateArgs<SensorItemViewModel>(x => x.Sensor);
        #endregion
    }
}
