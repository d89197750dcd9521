/*
 * Shows the noise phase detect threshold as an integer up/down editor for the view, and ties the
 * panel's enabled flag to the noise phase detect mode. The constructor creates the editor for the
 * threshold address, then registers handlers on ParameterChanged and SensorSelected. Both handlers
 * queue UpdateStatePanel through UIDispatcherHelper at Normal priority, and the ParameterChanged
 * handler does so only when the changed address is the detect mode. UpdateStatePanel turns the
 * mode string into IsSettingStateEnabled, which notifies only when its value changes. The
 * ValueByDefault command restores the threshold's default value through ParameterService.
 */
using Cinch;
using System;
using System.ComponentModel;
using System.Windows.Threading;
using MainModulePresentation.Helper;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.NoiseParameters
{
    [CLSCompliant(false)]
    public class NoiseDetectionThresholdViewModel : ViewModelBase
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="projectService">Interface for manipulating projects</param>
        /// <param name="paramService">Interface for managing changes of parameters</param>
        /// <param name="userSettingService">Interface to manage user settings</param>
        /// <param name="msgBoxService"></param>
        public NoiseDetectionThresholdViewModel(
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            Cinch.IMessageBoxService msgBoxService,
            IParametersService TSFparametersService,
            MainModulePresentation.Service.ILogService logService)
            : base(msgBoxService, logService)
        {
            // The threshold address is kept in a property so the editor and
            // ExecuteValueByDefaultCommand use the same parameter.
            this.NoiseDetectThresholdParamIndex = (int)ParameterId.NoisePhaseDetectThreshold;

            this.ParameterService = paramService;
            this.ProjectService = projectService;
            // The flag is true until a sensor selection or a detect-mode change lets
            // UpdateStatePanel read the mode.
            this.IsSettingStateEnabled = true;

			// With Step = 1, the up/down buttons change the threshold one unit at a time.
			this.Threshold = new IntParameterUpDownEditorViewModel(this.NoiseDetectThresholdParamIndex, MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
            {
                Step = 1,
            };

            // The handler receives every parameter change. It tests the address inside the queued
            // action, so changes to other parameters, including the threshold itself, do not touch
            // the panel state.
            paramService.ParameterChanged += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(
                    () =>
                    {
                        if (args.Parameter.Address == (int)ParameterId.NoisePhaseDetectMode)
                        {
                            this.UpdateStatePanel();
                        }
                    },
                    DispatcherPriority.Normal);
            };

            // On any sensor selection the mode is read again. A null or unsuitable sensor is
            // handled by the ParameterExists check in UpdateStatePanel, not here.
            projectService.SensorSelected += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(
                    () =>
                    {
                        this.UpdateStatePanel();
                    },
                    DispatcherPriority.Normal);
            };
            // The command is created after the editor and handlers. Its can-execute delegate
            // always returns true.
            this.valueByDefault = new SimpleCommand<object, object>(x => this.CanExecuteValueByDefaultCommand, x => this.ExecuteValueByDefaultCommand());
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// handler for Panel State change
        /// </summary>
        private void UpdateStatePanel()
        {
            // When the detect-mode parameter is absent, nothing is written and
            // IsSettingStateEnabled keeps its last value.
            if (this.ParameterService.ParameterExists((int)ParameterId.NoisePhaseDetectMode))
            {
                // ReadParameter returns the mode as a string, so the cases below compare text, not
                // numbers.
                switch (this.ParameterService.ReadParameter((int) ParameterId.NoisePhaseDetectMode))
                {
                    // A mode of "0" is the only value that disables the threshold panel.
                    case "0":
                        this.IsSettingStateEnabled = false;
                        break;

                    // "2" is listed on its own, but it gives the same result as the default
                    // branch. For example, "1" or "3" also enable the panel.
                    case "2":
                        this.IsSettingStateEnabled = true;
                        break;

                    default:
                        this.IsSettingStateEnabled = true;
                        break;
                }
            }
        }
        #endregion

        #region Properies

        #region Property changed event args

        /// <summary>
        /// Notification of the noise Threshold that changed.
        /// </summary>
        private static readonly PropertyChangedEventArgs thresholdEventArgs = ObservableHelper.CreateArgs<NoiseDetectionThresholdViewModel>(x => x.Threshold);

        /// <summary>
        /// Notification of the stateEnabled that changed.
        /// </summary>
        private static readonly PropertyChangedEventArgs isSettingStateEnabledEventArgs = ObservableHelper.CreateArgs<NoiseDetectionThresholdViewModel>(x => x.IsSettingStateEnabled);
        #endregion Property changed event args

        /// <summary>
        /// ParameterService getter
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// ProjectService getter
        /// </summary>
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// NoiseDetectThresholdParamIndex getter
        /// </summary>
        public int NoiseDetectThresholdParamIndex { get; private set; }
        #endregion

        #region Fields

        /// <summary>
        /// noiseThreshold holder.
        /// </summary>
        private IntParameterUpDownEditorViewModel threshold;

        #endregion

        #region Public properties

        /// <summary>
        /// Get ot sets Noise threshold
        /// </summary>
        public IntParameterUpDownEditorViewModel Threshold
        {
            get
            {
                return threshold;
            }
            set
            {
                // The reference check means that setting the same editor again does not refresh
                // bindings.
                if (this.threshold == value)
                {
                    return;
                }

                this.threshold = value;
                this.NotifyPropertyChanged(thresholdEventArgs);
            }
        }
        
        #endregion Public Properties

        #region Commands

        /// <summary>
        /// Command on value by default.
        /// </summary>
        private SimpleCommand<object, object> valueByDefault;

        /// <summary>
        /// Gets Command on value by default.
        /// </summary>
        public SimpleCommand<object, object> ValueByDefault
        {
            get { return this.valueByDefault; }
        }

        /// <summary>
        /// Can execute value by default command.
        /// </summary>
        private bool CanExecuteValueByDefaultCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Execute value by default command.
        /// </summary>
        private void ExecuteValueByDefaultCommand()
        {
            // The default is applied only when the current sensor defines the threshold parameter.
            // Otherwise the click has no effect.
            if (this.ParameterService.ParameterExists(this.NoiseDetectThresholdParamIndex))
            {
                this.ParameterService.ApplyDefaultValue(this.NoiseDetectThresholdParamIndex);
            }
        }
        #endregion

        #region IsSettingEnabled

        /// <summary>
        /// Subcription panel State  enable state.
        /// </summary>
        private bool isSettingStateEnabled;

        /// <summary>
        /// Subscription panel State enable
        /// </summary>
        public virtual bool IsSettingStateEnabled
        {
            get
            {
                return this.isSettingStateEnabled;
            }

            set
            {
                // Because repeated equal writes return early, re-running UpdateStatePanel with an
                // unchanged mode raises no notification.
                if (this.isSettingStateEnabled == value)
                {
                    return;
                }

                this.isSettingStateEnabled = value;
                this.NotifyPropertyChanged(isSettingStateEnabledEventArgs);
            }
        }

        #endregion
    }
}
