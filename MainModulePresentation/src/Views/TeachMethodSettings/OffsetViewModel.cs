/*
 * Drives a panel that edits two linked double parameters, the near and far limit offsets, decides
 * whether that panel is shown and which output label it carries, and resets both to their
 * defaults. The constructor builds one editor per parameter, listing each editor's partner as an
 * associated parameter. It then subscribes to sensor selection and parameter change events and
 * wires the reset command. Both event handlers queue work on the UI dispatcher that calls
 * ManageOffsetPanel. That method combines the sensor's output type with the two current sensor
 * modes to set ShowOffsetView and OffsetOutputNumber.
 */
namespace MainModulePresentation.Views.TeachMethodSettings
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Cinch;
    using MainModulePresentation.Helper;
    using MainModulePresentation.Service;
    using MainModulePresentation.ViewModel;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using ALVATRO.ToolPattern.Parameters;

    /// <summary>
    /// View model class for the offset view.
    /// </summary>
    [System.CLSCompliant(false)]
    public class OffsetViewModel : ViewModelBase
    {
        /// <summary>
        /// Each event-args instance is built once for the type from a property expression, so every
        /// notification reuses it instead of building new args.
        /// </summary>
        private static readonly System.ComponentModel.PropertyChangedEventArgs offsetOutputNumberEventArgs = ObservableHelper.CreateArgs<OffsetViewModel>(x => x.OffsetOutputNumber);
        private static readonly System.ComponentModel.PropertyChangedEventArgs showOffsetViewEventArgs = ObservableHelper.CreateArgs<OffsetViewModel>(x => x.ShowOffsetView);
        private static readonly System.ComponentModel.PropertyChangedEventArgs nearLimitOffsetEventArgs = ObservableHelper.CreateArgs<OffsetViewModel>(x => x.NearLimitOffset);
        private static readonly System.ComponentModel.PropertyChangedEventArgs farLimitOffsetEventArgs = ObservableHelper.CreateArgs<OffsetViewModel>(x => x.FarLimitOffset);

        private string offsetOutputNumber;
        private bool showOffsetView;
        private DoubleParameterUpDownEditorViewModel nearLimitOffset;
        private DoubleParameterUpDownEditorViewModel farLimitOffset;
        private SimpleCommand<object, object> offsetByDefault;

        /// <summary>
        /// Initializes a new instance of the <see cref="OffsetViewModel"/> class.
        /// </summary>
        /// <param name="projectService">An <see cref="IProjectService"/> used to handle the Standalone configuration app.</param>
        /// <param name="paramService">A instance of <see cref="IParameterService"/> used to get a parameter value.</param>
        /// <param name="userSettingService">An Instance of <see cref="IUserSettingService"/> providing basic property and value.</param>
        /// <param name="msgBoxService">An <see cref="IMessageBoxService"/> used to display message boxes.</param>
        /// <param name="TSFparametersService">An <see cref="IParametersService"/> providing basic property to the parameter validation rules.</param>
        /// <param name="logService">An <see cref="ILogService"/> used to handle the  log.</param>
        public OffsetViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, ILogService logService)
            : base(msgBoxService, logService)
        {
            // The ids must be set before the editors are built, because each editor receives its
            // own id and then the other editor's id.
            this.parameterFarLimitOffset = ParameterId.FarLimitOffset;
            this.parameterNearLimitOffset = ParameterId.NearLimitOffset;
            this.FarLimitOffset = new DoubleParameterUpDownEditorViewModel(this.parameterFarLimitOffset, this.MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            // The far editor lists the near id as associated, and the near editor lists the far
            // id, so each editor knows about its partner.
            this.FarLimitOffset.AssociatedParameters.Add(this.parameterNearLimitOffset);
            this.NearLimitOffset = new DoubleParameterUpDownEditorViewModel(this.parameterNearLimitOffset, this.MessageBoxService, projectService, paramService, userSettingService, TSFparametersService, logService);
            this.NearLimitOffset.AssociatedParameters.Add(this.parameterFarLimitOffset);
            this.ParameterService = paramService;
            this.ProjectService = projectService;
            // Panel state is computed only when one of these events fires; until then
            // ShowOffsetView is false and OffsetOutputNumber is null.
            projectService.SensorSelected += this.OnProjectServiceSensorSelected;
            paramService.ParameterChanged += this.OnParamServiceParameterChanged;
            // The can-execute predicate is constantly true, so the command is always enabled, and
            // the command argument is ignored.
            this.offsetByDefault = new SimpleCommand<object, object>(x => this.CanExecuteOffsetByDefaultCommand, x => this.ExecuteOffsetByDefaultCommand());
        }

        /// <summary>
        /// Gets an instance of <see cref="IParameterService"/> used to get a parameter value.
        /// </summary>
        public IParameterService ParameterService { get; private set; }

        /// <summary>
        /// Gets an instance of <see cref="IProjectService"/> used to work with projects.
        /// </summary>
        public IProjectService ProjectService { get; private set; }

        /// <summary>
        /// Gets parameter far limit offset.
        /// </summary>
        public int parameterFarLimitOffset { get; private set; }

        /// <summary>
        /// Gets parameter near limit offset.
        /// </summary>
        public int parameterNearLimitOffset { get; private set; }

        /// <summary>
        /// Gets or sets the number used to select the output to select FO or FC.
        /// </summary>
        public string OffsetOutputNumber
        {
            get
            {
                return this.offsetOutputNumber;
            }

            set
            {
                // Repeated assignments of the same text raise no notification; for example,
                // setting string.Empty twice notifies only once.
                if (this.offsetOutputNumber == value)
                {
                    return;
                }

                this.offsetOutputNumber = value;
                this.NotifyPropertyChanged(offsetOutputNumberEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if we need to show the offset view.
        /// </summary>
        public bool ShowOffsetView
        {
            get
            {
                return this.showOffsetView;
            }

            set
            {
                if (this.showOffsetView == value)
                {
                    return;
                }

                this.showOffsetView = value;
                this.NotifyPropertyChanged(showOffsetViewEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="DoubleParameterUpDownEditorViewModel"/> for nearLimitOffset.
        /// </summary>
        public DoubleParameterUpDownEditorViewModel NearLimitOffset
        {
            get
            {
                return this.nearLimitOffset;
            }

            set
            {
                if (this.nearLimitOffset == value)
                {
                    return;
                }

                this.nearLimitOffset = value;

                this.NotifyPropertyChanged(nearLimitOffsetEventArgs);

                // Setting NearLimitOffset also refreshes bindings to FarLimitOffset, because the
                // FarLimitOffset setter raises nothing. In the constructor, Far is assigned first
                // and Near second, so this notification publishes both editors.
                this.NotifyPropertyChanged(farLimitOffsetEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets <see cref="DoubleParameterUpDownEditorViewModel"/> for farLimitOffset.
        /// </summary>
        public DoubleParameterUpDownEditorViewModel FarLimitOffset
        {
            get
            {
                return this.farLimitOffset;
            }

            set
            {
                if (this.farLimitOffset == value)
                {
                    return;
                }

                this.farLimitOffset = value;
            }
        }

        /// <summary>
        /// Gets OffsetByDefault Command.
        /// </summary>
        public SimpleCommand<object, object> OffsetByDefault => this.offsetByDefault;

        private bool CanExecuteOffsetByDefaultCommand => true;

        private void OnProjectServiceSensorSelected(object sender, JaldeMex.XXSoftware.BusinessModel.ServiceInterface.SensorEventArgs e)
        {
            // The update is queued at normal priority on the UI dispatcher, so the bound
            // properties change there and later, not inside the event call.
            UIDispatcherHelper.InvokeAsync(() => this.ManageOffsetPanel(e.Sensor), System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void OnParamServiceParameterChanged(object sender, JaldeMex.XXSoftware.BusinessModel.ServiceInterface.ParameterEventArgs e)
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                // Offset dropdown menu changed, so update the panel to update the offset output numbers
                switch (e.Parameter.Address)
                {
                    // Only changes to the two sensor mode parameters re-evaluate the panel, and
                    // they use the project's current sensor rather than anything carried by the
                    // event.
                    case ParameterId.SensorMode:
                    case ParameterId.SensorMode2:
                        this.ManageOffsetPanel(this.ProjectService.CurrentProject.CurrentSensor);
                        break;
                }
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void ManageOffsetPanel(Sensor sensor)
        {
            // The sensor must be non-null with at least one output, because every branch reads
            // Outputs[0].
            if (sensor.HasDualOutput)
            {
                // On a dual-output sensor whose first output is analog, the panel is shown with no
                // label, whatever the modes are.
                if (sensor.Outputs[0] is AnalogOutput)
                {
                    this.ShowOffsetView = true;
                    this.OffsetOutputNumber = string.Empty;
                }
                else if (new Dictionary<Tuple<SensorDetectionMode, SensorDetectionMode2>, Tuple<bool, string>>()
                {
                    { Tuple.Create(SensorDetectionMode.Window, SensorDetectionMode2.Hysteresis), Tuple.Create(true, string.Empty) },
                    { Tuple.Create(SensorDetectionMode.Hysteresis, SensorDetectionMode2.Hysteresis), Tuple.Create(true, string.Empty) },
                    { Tuple.Create(SensorDetectionMode.Window, SensorDetectionMode2.Window), Tuple.Create(true, string.Empty) },
                    { Tuple.Create(SensorDetectionMode.Hysteresis, SensorDetectionMode2.Window), Tuple.Create(true, string.Empty) },
                    { Tuple.Create(SensorDetectionMode.Window, SensorDetectionMode2.Complementary), Tuple.Create(true, string.Empty) },
                    { Tuple.Create(SensorDetectionMode.Hysteresis, SensorDetectionMode2.Complementary), Tuple.Create(true, string.Empty) },
                    { Tuple.Create(SensorDetectionMode.Hysteresis, SensorDetectionMode2.Proxi), Tuple.Create(true, "#1") },
                    { Tuple.Create(SensorDetectionMode.Window, SensorDetectionMode2.Proxi), Tuple.Create(true, "#1") },
                    { Tuple.Create(SensorDetectionMode.Reflex, SensorDetectionMode2.Hysteresis), Tuple.Create(true, "#2") },
                    { Tuple.Create(SensorDetectionMode.Reflex, SensorDetectionMode2.Window), Tuple.Create(true, "#2") }
                }.TryGetValue(Tuple.Create(this.ParameterService.GetCurrentSensorMode(), this.ParameterService.GetCurrentSensorMode2()), out Tuple<bool, string> visibleControlValuePair))
                {
                    // Every table entry has true as its first item, so any hit shows the panel.
                    // For example, Reflex with Window yields label "#2", and Hysteresis with Proxi
                    // yields "#1". The six pairs that combine Window or Hysteresis with
                    // Hysteresis, Window or Complementary show the panel with an empty label.
                    this.ShowOffsetView = visibleControlValuePair.Item1;
                    this.OffsetOutputNumber = visibleControlValuePair.Item2;
                }
                else
                {
                    // Mode pairs absent from the table hide the panel and clear the label; Reflex
                    // with Proxi and Reflex with Complementary are examples.
                    this.ShowOffsetView = false;
                    this.OffsetOutputNumber = string.Empty;
                }
            }
            else if (sensor.Outputs[0] is DiscreteOutput && (this.ParameterService.GetCurrentSensorMode() == SensorDetectionMode.Window || this.ParameterService.GetCurrentSensorMode() == SensorDetectionMode.Hysteresis) || sensor.Outputs[0] is AnalogOutput)
            {
                // For a single-output sensor, && binds tighter than ||. The panel therefore shows
                // either for a discrete first output in Window or Hysteresis mode, or for an
                // analog first output in any mode, always without a label.
                this.ShowOffsetView = true;
                this.OffsetOutputNumber = string.Empty;
            }
            else
            {
                // Remaining single-output cases hide the panel; an example is a discrete output in
                // Reflex mode.
                this.ShowOffsetView = false;
                this.OffsetOutputNumber = string.Empty;
            }
        }

        private void ExecuteOffsetByDefaultCommand()
        {
            // Each default is applied only if the service reports that the parameter exists, far
            // limit first and then near limit. Panel visibility is not recomputed here, because
            // the parameter change handler reacts only to the sensor mode ids.
            if (this.ParameterService.ParameterExists(this.parameterFarLimitOffset))
            {
                this.ParameterService.ApplyDefaultValue(this.parameterFarLimitOffset);
            }

            if (this.ParameterService.ParameterExists(this.parameterNearLimitOffset))
            {
                this.ParameterService.ApplyDefaultValue(this.parameterNearLimitOffset);
            }
        }
    }
}
