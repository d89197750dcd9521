namespace MainModulePresentation
{
    using System;
    using ALVATRO.ToolPattern.Controllers;
    using ALVATRO.ToolPattern.Presentation.ViewModels;
    using MainModulePresentation.Helper;
    using MainModulePresentation.Service;
    using ALVATRO.ToolPattern.Presentation.Shell;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using JaldeMex.XXSoftware.Common.Resource;
    using System.Windows.Input;
    using System.Threading;
    using System.Windows.Threading;
    using Cinch;
    using MainModulePresentation.ViewModel;
    using ALVATRO.ToolPattern.Parameters;

    /// <summary>
    /// Implements the status bar view model.
    /// </summary>
    [System.CLSCompliant(false)]
    public class StatusBarViewModel : ALVATRO.ToolPattern.Presentation.ViewModels.ViewModel
    {
        #region Status bar container
        /// <summary>
        /// Shell reference
        /// </summary>
        private static IShell _shell;

        /// <summary>
        /// Log service
        /// </summary>
        private static ILogService _logService;

        #region Message box service
        /// <summary>
        /// Gets the message box service of all view model.
        /// </summary>
        protected IMessageBoxService _messageBoxService { get; private set; }
        #endregion
        #endregion Status bar container

        /// <summary>
        /// Current sensor caption
        /// </summary>
        private string currentSensorCaption;

        /// <summary>
        /// Current cycle time caption
        /// </summary>
        private string currentCycleTimeCaption;

        /// <summary>
        /// Description caption
        /// </summary>
        private string descriptionCaption;

        /// <summary>
        /// XXBox is connected
        /// </summary>
        private bool xxBoxIsConnected;

        /// <summary>
        /// Description IsEnable
        /// </summary>
        private bool descriptionIsEnable;

        #region Services
        /// <summary>
        /// Gets the sensor parameter service.
        /// </summary>
        public IParameterService SensorParameterService
        {
            get;
        }

        /// <summary>
        /// Gets the project service.
        /// </summary>
        public IProjectService ProjectService
        {
            get;
        }

        /// <summary>
        /// Gets the communication service.
        /// </summary>
        public ICommunicationService CommunicationService
        {
            get;
        }

        /// <summary>
        /// Gets the ComSession Service.
        /// </summary>
        public IComSessionService ComSessionService
        {
            get;
        }

        /// <summary>
        /// Gets user setting service.
        /// </summary>
        public IUserSettingService UserSettingService
        {
            get;
        }

        /// <summary>
        /// Gets the service to manage SutBrick.
        /// </summary>
        public ISutBrickService SutBrickService
        {
            get;
        }

        /// <summary>
        /// Gets the service to manage Bootloader.
        /// </summary>
        public IBootloaderService BootloaderService
        {
            get;
        }

        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarViewModel"/> class.
        /// </summary>
        /// <param name="shell">The shell.</param>
        /// <param name="controller">The controller.</param>
        /// <param name="sensorParameterService">The sensor parameter service.</param>
        /// <param name="projectService">The project service.</param>
        /// <param name="paramService">The parameter service.</param>
        /// <param name="userSettingService">The user setting service.</param>
        /// <param name="usbNotificationService">The usb notification service.</param>
        /// <param name="communicationService">The communication service.</param>
        /// <param name="comSessionService">The com session service.</param>
        /// <param name="comPortSelector">The com port service.</param>
        /// <param name="logService">The log service.</param>
        /// <param name="messageBoxService">The message box service.</param>
        /// <param name="TSFparametersService">The unit converter.</param>
        /// <param name="sutBrickService">The sutBrick service.</param>
        /// <param name="bootloaderService">The bootloader service.</param>
        public StatusBarViewModel(
            IShell shell,
            IController controller,
            IParameterService sensorParameterService,
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IUsbNotificationService usbNotificationService,
            ICommunicationService communicationService,
            IComSessionService comSessionService,
            IComPortSelectorService comPortSelector,
            ILogService logService,
            IMessageBoxService messageBoxService,
            IParametersService TSFparametersService,
            ISutBrickService sutBrickService,
            IBootloaderService bootloaderService)
            : base(controller)
        {
            // The shell and log service are held in static fields, so every instance shares them
            // and the last constructed instance overwrites them.
            _shell = shell;
            // The connection probe runs only once the shell has started, so the status bar is not
            // probed before the window exists.
            _shell.Started += OnShellStarted;
            _logService = logService;
            _messageBoxService = messageBoxService;
            this.SensorParameterService = sensorParameterService;
            this.ProjectService = projectService;
            this.CommunicationService = communicationService;
            this.ComSessionService = comSessionService;
            this.UserSettingService = userSettingService;
            this.SutBrickService = sutBrickService;
            this.BootloaderService = bootloaderService;

            // Status bar fields
            this.DescriptionField = new ParameterEditorViewModel(ParameterId.ClientId, messageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            // The description starts empty and disabled until a sensor is selected and
            // communication is idle.
            this.DescriptionField.Value = string.Empty;
            this.UpdateDescriptionCaption();
            this.DescriptionIsEnable = false;

            // Register event handlers.
            projectService.SensorSelected += delegate (object sender, SensorEventArgs args)
            {
                this.UpdateSensorCaption(args.Sensor);
                this.UpdateCycleTimeCaption();
                this.UpdateDescriptionFieldIsEnable();
            };
            projectService.ProjectChanged += delegate (object sender, ProjectEventArgs args)
            {
                this.UpdateSensorCaption(args.Project?.CurrentSensor);
                this.UpdateCycleTimeCaption();
                this.UpdateDescriptionFieldIsEnable();
            };
            this.SensorParameterService.ParameterChanged += delegate (object sender, ParameterEventArgs args)
            {
                // Only parameter 68 feeds the cycle time caption, so changes to any other
                // parameter leave it untouched.
                if (args.Parameter.Address == ParameterId.CycleDetectionTime)
                {
                    this.UpdateCycleTimeCaption();
                }
            };
            userSettingService.ApplicationLanguageChanged += delegate (object sender, ApplicationLanguageArgs args)
            {
                // Change language.
                Thread.CurrentThread.CurrentCulture = this.UserSettingService.CultureALVATRO;
                Thread.CurrentThread.CurrentUICulture = this.UserSettingService.CultureALVATRO;
                this.UpdateDescriptionCaption();
                this.UpdateCycleTimeCaption();
                this.UpdateSensorCaption(this.ProjectService.CurrentProject?.CurrentSensor);
            };
            communicationService.StateChanged += delegate (object sender, CommunicationStateArgs args)
            {
                this.UpdateDescriptionFieldIsEnable();
            };
            usbNotificationService.UsbNotificationEvent += delegate (object senderEvent, UsbNotificationArgs arg)
            {
                // Any notification other than an insertion is treated as an unplug, so unknown
                // notification values also mark the box as disconnected.
                if ((long)arg.Value == (long)UsbNotificationType.DeviceArrival)
                {
                    this.XXBoxIsConnected = true;
                    return;
                }

                this.XXBoxIsConnected = false;

                // The state is read before StopMeasuring, because stopping may change it and the
                // check below needs the state at the moment of unplugging.
                CommunicationState state = communicationService.CurrentState;
                communicationService.StopMeasuring();

                // An error is shown only when the unplug interrupted a flow meter reading; an
                // unplug in any other state stays silent.
                if (state == CommunicationState.InCommunication)
                {
                    // Invoke notification and error log in UI main thread.
                    UIDispatcherHelper.InvokeAsync(() =>
                    {
                        logService.InsertLog(() => Translation.USBunpluggedError, LogType.Error);
                        this._messageBoxService.ShowError(Translation.USBunpluggedError);
                    }, DispatcherPriority.Loaded);
                }
            };
        }

        /// <summary>
        /// Called when the shell is started.
        /// </summary>
        /// <param name="sender">the shell instance.</param>
        /// <param name="e">The event argument.</param>
        private void OnShellStarted(object sender, EventArgs e)
        {
            // The probe is queued at Loaded priority so it runs after the shell has finished
            // loading.
            UIDispatcherHelper.InvokeAsync(() =>
            {
                try
                {
                    // Connecting and then disconnecting at once only tests that the box answers;
                    // no session is kept open.
                    this.ComSessionService.TryConnect(false);
                    this.ComSessionService.Disconnect();
                    this.XXBoxIsConnected = true;
                }
                catch
                {
                    this.XXBoxIsConnected = false;
                }
            }, DispatcherPriority.Loaded);
        }

        #region Accessors

        /// <summary>
        /// Gets or sets the Sensor caption.
        /// </summary>
        /// <value>
        /// The sensor caption.
        /// </value>
        public string CurrentSensorCaption
        {
            get
            {
                return this.currentSensorCaption;
            }

            set
            {
                if (this.currentSensorCaption != value)
                {
                    this.currentSensorCaption = value;
                    this.OnPropertyChanged("CurrentSensorCaption");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Cycle time caption.
        /// </summary>
        /// <value>
        /// The cycle time caption.
        /// </value>
        public string CurrentCycleTimeCaption
        {
            get
            {
                return this.currentCycleTimeCaption;
            }

            set
            {
                if (this.currentCycleTimeCaption != value)
                {
                    this.currentCycleTimeCaption = value;
                    this.OnPropertyChanged("CurrentCycleTimeCaption");
                }
            }
        }

        /// <summary>
        /// Gets or sets the description caption.
        /// </summary>
        /// <value>
        /// The descriptioncaption.
        /// </value>
        public string DescriptionCaption
        {
            get
            {
                return this.descriptionCaption;
            }
            set
            {
                if (this.descriptionCaption != value)
                {
                    this.descriptionCaption = value;
                    this.OnPropertyChanged("DescriptionCaption");
                }
            }
        }
        #endregion

        /// <summary>
        /// Updates the sensor caption.
        /// </summary>
        private void UpdateSensorCaption(Sensor e)
        {
            UIDispatcherHelper.Invoke(() =>
            {
                // A null sensor, such as a project with no current sensor, shows the unknown text
                // instead of a reference.
                if (e != null)
                {
                    this.CurrentSensorCaption = string.Format(Translation.MainWindowCurrentSensorLbl, e.Reference);
                    // Command availability depends on the selected sensor, so WPF is asked to
                    // requery CanExecute once a sensor is set.
                    CommandManager.InvalidateRequerySuggested();
                }
                else
                {
                    this.CurrentSensorCaption = string.Format(Translation.MainWindowCurrentSensorLbl, Translation.UnknownText);
                }
            });
        }

        /// <summary>
        /// Updates the cycle time caption.
        /// </summary>
        public void UpdateCycleTimeCaption()
        {
            UIDispatcherHelper.Invoke(() =>
            {
                // The cycle time is shown only when a sensor is selected and parameter 68 exists;
                // otherwise it reads "title: unknown".
                if (this.ProjectService.HasCurrentSensor)
                {
                    if (this.SensorParameterService.ParameterExists(ParameterId.CycleDetectionTime))
                    {
                        string value = this.SensorParameterService.ReadParameter(ParameterId.CycleDetectionTime);
                        Parameter parameter = this.SensorParameterService.GetParameter(ParameterId.CycleDetectionTime);
                        string unit = this.SensorParameterService.GetParameterUnit(parameter);

                        // The argument order puts the title first, giving for example "Cycle time
                        // : 10 ms" from value "10" and unit "ms".
                        this.CurrentCycleTimeCaption = string.Format("{2} : {0} {1}", value, unit, Translation.DetectionSettingsCycleTimeTitle);
                    }
                    else
                    {
                        this.CurrentCycleTimeCaption = string.Format("{0}: {1}", Translation.DetectionSettingsCycleTimeTitle, Translation.UnknownText);
                    }
                }
                else
                {
                    this.CurrentCycleTimeCaption = string.Format("{0}: {1}", Translation.DetectionSettingsCycleTimeTitle, Translation.UnknownText);
                }
            });
        }

        /// <summary>
        /// Updates the Description field is enable.
        /// </summary>
        public void UpdateDescriptionFieldIsEnable()
        {
            UIDispatcherHelper.Invoke(() =>
            {
                // Editing the description is allowed only with a selected sensor and idle
                // communication, so it cannot overlap device traffic.
                this.DescriptionIsEnable = this.ProjectService.HasCurrentSensor && this.CommunicationService.CurrentState == CommunicationState.None;
            });
        }

        /// <summary>
        /// Updates the Description caption.
        /// </summary>
        public void UpdateDescriptionCaption()
        {
            UIDispatcherHelper.Invoke(() =>
            {
                this.DescriptionCaption = Translation.StatusBarDescriptionField;
            });
        }

        /// <summary>
        /// Gets or sets a value indicating whether XXBox is connected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if XXBox is connected; otherwise, false.
        /// </value>
        public bool XXBoxIsConnected
        {
            get
            {
                return this.xxBoxIsConnected;
            }

            set
            {
                if (this.xxBoxIsConnected == value)
                {
                    return;
                }

                this.xxBoxIsConnected = value;
                this.OnPropertyChanged("XXBoxIsConnected");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Description field is enable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if Description is enable; otherwise, false.
        /// </value>
        public bool DescriptionIsEnable
        {
            get
            {
                return this.descriptionIsEnable;
            }

            set
            {
                if (this.descriptionIsEnable == value)
                {
                    return;
                }

                this.descriptionIsEnable = value;
                this.OnPropertyChanged("DescriptionIsEnable");
            }
        }

        /// <summary>
        /// Gets or sets the description field.
        /// </summary>
        /// <value>
        /// The description field.
        /// </value>
        public ParameterEditorViewModel DescriptionField { get; set; }
    }
}
