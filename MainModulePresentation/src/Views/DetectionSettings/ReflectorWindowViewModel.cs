/*
 * Presents the near and far reflector window parameters as two integer up-down editors, plus a
 * visibility flag and a command that restores both defaults. Each editor gets an extra validation
 * rule that checks the stored value of a related parameter, Near for the near editor and Far for
 * the far one, and prefixes every error with that parameter's translated name. Sensor selection
 * and any parameter change post a visibility re-check through UIDispatcherHelper and leave the
 * editors alone. The editors are built before the services are stored, so their rules depend on
 * ParameterService being set by the time validation runs.
 */
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System;
using System.ComponentModel;
using System.Windows.Threading;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.Views.DetectionSettings
{
    [CLSCompliant(false)]
    public class ReflectorWindowViewModel : ViewModelBase
    {
        private static readonly PropertyChangedEventArgs nearReflectorWindowEventArgs = ObservableHelper.CreateArgs<ReflectorWindowViewModel>(x => x.NearReflectorWindow);
        private static readonly PropertyChangedEventArgs farReflectorWindowEventArgs = ObservableHelper.CreateArgs<ReflectorWindowViewModel>(x => x.FarReflectorWindow);
        private static readonly PropertyChangedEventArgs showParamPanelEventArgs = ObservableHelper.CreateArgs<ReflectorWindowViewModel>(x => x.ShowParamPanel);

        public IParameterService ParameterService
        {
            get;
            private set;
        }

        public IProjectService ProjectService
        {
            get;
            private set;
        }

        /// <summary>
        /// Parameter id of the near window, taken from ParameterId; it builds the near editor and
        /// is the first id the default command resets.
        /// </summary>
        public int parameterNearReflectorWindow
        {
            get;
            private set;
        }

        /// <summary>
        /// Parameter id of the far window; it builds the far editor and is the second id the
        /// default command resets.
        /// </summary>
        public int parameterFarReflectorWindow
        {
            get;
            private set;
        }

        /// <summary>
        /// The editors are created before ParameterService is assigned further down; the validation
        /// closures read that property only when they run, so they rely on the assignment having
        /// happened by then.
        /// </summary>
        public ReflectorWindowViewModel(IProjectService projectService,
                                        IParameterService paramService,
                                        IUserSettingService userSettingService,
                                        IMessageBoxService msgBoxService,
                                        IParametersService TSFparametersService,
                                        ILogService logService
                                        ) : base(msgBoxService, logService)
        {
            this.parameterNearReflectorWindow = ParameterId.NearReflectorWindow;
            this.parameterFarReflectorWindow  = ParameterId.FarReflectorWindow;

            // Each editor receives the shared services and this view model's message box service,
            // and is tied to one window parameter id.
            this.NearReflectorWindow = new IntParameterUpDownEditorViewModel(this.parameterNearReflectorWindow, this.MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            // Extra rule on the near editor's Value: it ignores its argument and validates the
            // currently stored value of ParameterId.Near, not the near window value itself.
            this.NearReflectorWindow.AdditionalRules.Add(new ValidationResultRule(nameof(NearReflectorWindow.Value), obj =>
            {

                var localValidationResult = ParameterService.ValidateParameterValue(ParameterId.Near, ParameterService.ReadParameter(ParameterId.Near));
                // On failure every error is prefixed with Near's translated name, e.g. name N and
                // error E give "(N) E", and validity stays false; a valid result is returned
                // unchanged.
                if (false == localValidationResult.IsValid)
                {
                    var parameterName = ParameterHelper.GetTranslatedParameterName(ParameterService.GetParameter(ParameterId.Near));
                    var messages = new System.Collections.Generic.List<string>();
                    foreach (var message in localValidationResult.Errors)
                    {
                        messages.Add(string.Format("({0}) {1}", parameterName, message));
                    }
                    var validationResult = new JaldeMex.XXSoftware.BusinessModel.Dto.ValidationResult(localValidationResult.IsValid, messages);
                    return validationResult;
                }
                return localValidationResult;
                
            })
            );
            // Both editors list Near and Far as associated parameters, each starting with its own
            // related id.
            this.NearReflectorWindow.AssociatedParameters.Add(ParameterId.Near);
            this.NearReflectorWindow.AssociatedParameters.Add(ParameterId.Far);
            
            
            this.FarReflectorWindow = new IntParameterUpDownEditorViewModel(this.parameterFarReflectorWindow, this.MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);         
            // Mirrors the near rule, checking the stored ParameterId.Far value and prefixing
            // errors with Far's translated name.
            this.FarReflectorWindow.AdditionalRules.Add(new ValidationResultRule(nameof(FarReflectorWindow.Value), obj =>
            {
                var localValidationResult = ParameterService.ValidateParameterValue(ParameterId.Far, ParameterService.ReadParameter(ParameterId.Far));
                if (false == localValidationResult.IsValid)
                {
                    var parameterName = ParameterHelper.GetTranslatedParameterName(ParameterService.GetParameter(ParameterId.Far));
                    var messages = new System.Collections.Generic.List<string>();
                    foreach (var message in localValidationResult.Errors)
                    {
                        messages.Add(string.Format("({0}) {1}", parameterName, message));
                    }
                    var validationResult = new JaldeMex.XXSoftware.BusinessModel.Dto.ValidationResult(localValidationResult.IsValid, messages);
                    return validationResult;
                }
                return localValidationResult;
                
            })
            );
            this.FarReflectorWindow.AssociatedParameters.Add(ParameterId.Far);
            this.FarReflectorWindow.AssociatedParameters.Add(ParameterId.Near);

            ParameterService = paramService;
            this.ProjectService = projectService;
            this.ShowParamPanel = false;

            #region add event handlers
            
            // Both handlers only re-check panel visibility; neither reloads the editors.
            this.ProjectService.SensorSelected += OnProjectServiceSensorSelected;
            ParameterService.ParameterChanged += new EventHandler<ParameterEventArgs>(OnParamServiceParameterChanged);
            

            #endregion

            #region Commands

            // The command's argument is ignored and it always runs
            // ExecuteReflectorWindowByDefaultCommand.
            this.reflectorWindowByDefault = new SimpleCommand<object, object>(x => CanExecuteReflectorWindowByDefaultCommand, x => ExecuteReflectorWindowByDefaultCommand());

            #endregion
        }

        #region Methods

        /// <summary>
        /// Ignores a null sensor; otherwise posts a visibility check at Normal priority without
        /// awaiting it.
        /// </summary>
        private void OnProjectServiceSensorSelected(object sender, SensorEventArgs e)
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                if (e.Sensor != null)
                {
                    this.UpdateVisibilityPanelView();
                }
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Runs for a change to any parameter, since the event arguments are never examined.
        /// </summary>
        private void OnParamServiceParameterChanged(object sender, ParameterEventArgs e)
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                UpdateVisibilityPanelView();
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Visibility comes only from the parameter service; ShowParamPanel raises PropertyChanged
        /// only when the result changes.
        /// </summary>
        private void UpdateVisibilityPanelView()
        {
            ShowParamPanel = ParameterService.isVisibility_PanelView_ReflectorWindow();
        }

        #endregion

        #region Properties

        private IntParameterUpDownEditorViewModel nearReflectorWindow;
        /// <summary>
        /// The setter swaps the whole editor and notifies only when the reference differs; the
        /// constructor is the only shown code that assigns it.
        /// </summary>
        public IntParameterUpDownEditorViewModel NearReflectorWindow
        {
            get
            {
                return this.nearReflectorWindow;
            }
            set
            {
                if (this.nearReflectorWindow == value)
                {
                    return;
                }

                this.nearReflectorWindow = value;
                this.NotifyPropertyChanged(nearReflectorWindowEventArgs);
            }
        }

        private IntParameterUpDownEditorViewModel farReflectorWindow;
        public IntParameterUpDownEditorViewModel FarReflectorWindow
        {
            get
            {
                return this.farReflectorWindow;
            }
            set
            {
                if (this.farReflectorWindow == value)
                {
                    return;
                }

                this.farReflectorWindow = value;
                this.NotifyPropertyChanged(farReflectorWindowEventArgs);
            }
        }

        SimpleCommand<object, object> reflectorWindowByDefault;
        public SimpleCommand<object, object> ReflectorWindowByDefault
        {
            get
            {
                return reflectorWindowByDefault;
            }
        }
        /// <summary>
        /// Always true, so the command is never disabled.
        /// </summary>
        private bool CanExecuteReflectorWindowByDefaultCommand
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Restores the default of each window parameter that exists, near first; the new values
        /// are not read back here.
        /// </summary>
        private void ExecuteReflectorWindowByDefaultCommand()
        {
            if (ParameterService.ParameterExists(this.parameterNearReflectorWindow))
            {
                ParameterService.ApplyDefaultValue(this.parameterNearReflectorWindow);
            }
            if (ParameterService.ParameterExists(this.parameterFarReflectorWindow))
            {
                ParameterService.ApplyDefaultValue(this.parameterFarReflectorWindow);
            }
        }

        private bool showParamPanel;
        public bool ShowParamPanel
        {
            get
            {
                return this.showParamPanel;
            }
            set
            {
                if (showParamPanel == value)
                {
                    return;
                }

                showParamPanel = value;
                NotifyPropertyChanged(showParamPanelEventArgs);
            }
        }
        #endregion
    }
}
