/*
 * Drives the reflector window panel of the teach settings. It builds two integer up/down editors,
 * one for the near and one for the far reflector window parameter. Each editor gets an extra rule
 * that checks the current Near or Far limit value and puts that parameter's translated name in
 * front of each error. The panel is shown or hidden on the UI dispatcher when a sensor is selected
 * or when one of two listed parameter addresses changes. A command resets both window parameters
 * to their defaults.
 */
using Cinch;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using MainModulePresentation.Helper;
using MainModulePresentation.ViewModel;
using MainModulePresentation.Service;
using ALVATRO.ToolPattern.Parameters;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.Views.TeachMethodSettings
{
    [CLSCompliant(false)]
    public class ReflectorWindowViewModel : ViewModelBase
    {
        #region Readonly & Static Fields

        private static readonly PropertyChangedEventArgs showReflectorWindowViewEventArgs = ObservableHelper.CreateArgs<ReflectorWindowViewModel>(x => x.ShowReflectorWindowView);
        private static readonly PropertyChangedEventArgs nearReflectorWindowEventArgs = ObservableHelper.CreateArgs<ReflectorWindowViewModel>(x => x.NearReflectorWindow);
        private static readonly PropertyChangedEventArgs farReflectorWindowEventArgs = ObservableHelper.CreateArgs<ReflectorWindowViewModel>(x => x.FarReflectorWindow);

        #endregion

        #region Fields

        /// <summary>
        /// Bound to the panel's visibility; set only by ManageReflectorWindowPanel.
        /// </summary>
        private bool showReflectorWindowView;
        private IntParameterUpDownEditorViewModel nearReflectorWindow;
        private IntParameterUpDownEditorViewModel farReflectorWindow;

        /// <summary>
        /// Created once in the constructor and exposed through ReflectorWindowByDefault.
        /// </summary>
        private SimpleCommand<object, object> reflectorWindowByDefault;

        #endregion

        #region Constructors

        public ReflectorWindowViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            // The ids are kept in public properties so other view models can compare changed
            // parameter addresses against them.
            parameterNearReflectorWindow = ParameterId.NearReflectorWindow;
            parameterFarReflectorWindow = ParameterId.FarReflectorWindow;

            NearReflectorWindow = new IntParameterUpDownEditorViewModel(parameterNearReflectorWindow, MessageBoxService, projectService,
                paramService, userSettingService, TSFparametersService, logService);
            // The rule ignores its argument and checks the current Near value, not the editor's
            // own value. Its lambda reads the ParameterService property when it runs, not when the
            // rule is created.
            NearReflectorWindow.AdditionalRules.Add(new ValidationResultRule("Value", (obj) =>
            {
                // gets validation result based on range
                ValidationResult validationResult = ParameterService.ValidateParameterValue(ParameterId.Near, ParameterService.ReadParameter(ParameterId.Near)); // near limit offset
                if (!validationResult.IsValid)
                {
                    string translatedParameterName = ParameterHelper.GetTranslatedParameterName(ParameterService.GetParameter(ParameterId.Near));
                    List<string> errors = new List<string>();
                    foreach (string errorMessage in validationResult.Errors)
                    {
                        // For example, a Near error "out of range" becomes "(translated Near name)
                        // out of range".
                        errors.Add(string.Format("({0}) {1}", translatedParameterName, errorMessage));
                    }
                    // Returns a new result with the prefixed messages; IsValid is still false
                    // here.
                    return new ValidationResult(validationResult.IsValid, errors);
                }
                // A valid result is returned unchanged.
                return validationResult;
            }));
            // The editor is tied to both limit parameters, so the pair is treated together with
            // the reflector window.
            NearReflectorWindow.AssociatedParameters.Add(ParameterId.Near); // near limit offset
            NearReflectorWindow.AssociatedParameters.Add(ParameterId.Far); // Far limit offset

            FarReflectorWindow = new IntParameterUpDownEditorViewModel(parameterFarReflectorWindow, MessageBoxService, projectService,
                paramService, userSettingService, TSFparametersService, logService);
            // This mirrors the near rule but checks the Far limit parameter.
            FarReflectorWindow.AdditionalRules.Add(new ValidationResultRule("Value", (obj) =>
            {
                // gets validation result based on range
                ValidationResult validationResult = ParameterService.ValidateParameterValue(ParameterId.Far, ParameterService.ReadParameter(ParameterId.Far)); // Far limit offset
                if (!validationResult.IsValid)
                {
                    string translatedParameterName = ParameterHelper.GetTranslatedParameterName(ParameterService.GetParameter(ParameterId.Far));
                    List<string> errors = new List<string>();
                    foreach (string errorMessage in validationResult.Errors)
                    {
                        errors.Add(string.Format("({0}) {1}", translatedParameterName, errorMessage));
                    }
                    return new ValidationResult(validationResult.IsValid, errors);
                }
                return validationResult;
            }));
            FarReflectorWindow.AssociatedParameters.Add(ParameterId.Far); // Far limit offset
            FarReflectorWindow.AssociatedParameters.Add(ParameterId.Near); // near limit offset

            // services
            ParameterService = paramService;
            // The parameter-changed handler uses ProjectService to reach the current sensor.
            ProjectService = projectService;

            // register service events
            projectService.SensorSelected += OnProjectServiceSensorSelected;
            // Both handlers only queue work on the UI dispatcher, so panel visibility is updated
            // after the event returns.
            paramService.ParameterChanged += OnParamServiceParameterChanged;

            // reflector window by default
            reflectorWindowByDefault = new SimpleCommand<object, object>(x => CanExecuteReflectorWindowByDefaultCommand, x => ExecuteReflectorWindowByDefaultCommand());
        }

        #endregion

        #region Services

        public IParameterService ParameterService { get; private set; }

        public IProjectService ProjectService { get; private set; }

        #endregion

        #region events Handling

        /// <summary>
        /// Sensor is changed from Browser
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnProjectServiceSensorSelected(object sender, SensorEventArgs e)
        {
            // Uses the sensor carried by the event.
            UIDispatcherHelper.InvokeAsync(() => { ManageReflectorWindowPanel(e.Sensor); });
        }

        /// <summary>
        /// Parameter is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnParamServiceParameterChanged(object sender, ParameterEventArgs e)
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                // Only the two addresses listed below trigger a recheck; other parameter changes
                // are ignored.
                int address = e.Parameter.Address;
                if (address == 0x43 ||      // Detection Mode
                    address == 0x8D)        // Reflector Window Activation
                {
                    // Here the sensor comes from the current project rather than from the event.
                    ManageReflectorWindowPanel(ProjectService.CurrentProject.CurrentSensor);
                }
            });
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Parameter ids of the two editors, set in the constructor. The teach tab view model
        /// compares changed addresses against them to pick which product counter to increase.
        /// </summary>
        public int parameterNearReflectorWindow { get; private set; }
        public int parameterFarReflectorWindow { get; private set; }

        #endregion

        #region Properties

        public bool ShowReflectorWindowView
        {
            get
            {
                return showReflectorWindowView;
            }
            set
            {
                if (showReflectorWindowView == value)
                {
                    return;
                }

                showReflectorWindowView = value;
                NotifyPropertyChanged(showReflectorWindowViewEventArgs);
            }
        }

        public IntParameterUpDownEditorViewModel NearReflectorWindow
        {
            get
            {
                return nearReflectorWindow;
            }
            set
            {
                // The check is by reference, so only a different editor instance raises a
                // notification.
                if (ReferenceEquals(nearReflectorWindow, value))
                {
                    return;
                }

                nearReflectorWindow = value;
                NotifyPropertyChanged(nearReflectorWindowEventArgs);
            }
        }

        public IntParameterUpDownEditorViewModel FarReflectorWindow
        {
            get
            {
                return farReflectorWindow;
            }
            set
            {
                if (ReferenceEquals(farReflectorWindow, value))
                {
                    return;
                }

                farReflectorWindow = value;
                NotifyPropertyChanged(farReflectorWindowEventArgs);
            }
        }
        #endregion

        #region command

        public SimpleCommand<object, object> ReflectorWindowByDefault { get { return reflectorWindowByDefault; } }

        #endregion

        #region Private methods

        /// <summary>
        /// Manages reflector window panel visibility depending on the sensor.
        /// </summary>
        /// <param name="sensor">Sensor to be analyzed</param>
        private void ManageReflectorWindowPanel(Sensor sensor)
        {
            // The panel shows only when the sensor's first output is a DiscreteOutput and the
            // sensor's detection mode is Reflex. Other outputs are not checked.
            this.ShowReflectorWindowView = sensor.Outputs[0] is DiscreteOutput && ParameterService.GetCurrentSensorMode() == SensorDetectionMode.Reflex;
        }

        /// <summary>
        /// Whether the reflector window by default command can be executed or not
        /// </summary>
        /// <returns></returns>
        private bool CanExecuteReflectorWindowByDefaultCommand
        {
            get
            {
                // Enable button even if field is disabled
                return true;
            }
        }

        private void ExecuteReflectorWindowByDefaultCommand()
        {
            // Each parameter is checked on its own, so a sensor that has only one of the two
            // parameters still gets that one reset.
            if (ParameterService.ParameterExists(this.parameterNearReflectorWindow))
            {
                this.ParameterService.ApplyDefaultValue(this.parameterNearReflectorWindow);
            }

            if (ParameterService.ParameterExists(this.parameterFarReflectorWindow))
            {
                this.ParameterService.ApplyDefaultValue(this.parameterFarReflectorWindow);
            }
        }

        #endregion

    }
}
