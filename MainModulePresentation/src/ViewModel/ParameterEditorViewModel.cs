/*
 * Keeps one device parameter, chosen by ParameterId, in step between an editor view and
 * IParameterService. Setting Value writes the edit to the service. Service, sensor, unit-setting
 * and language events pull the value, limits, unit and display name back in. Reads from the
 * service run inside UpdatePropertyValue with IgnoreRefresh set, so a reload never echoes a write
 * back. Validation is rebuilt on each sensor selection from a ValidationResultRule over the
 * service check plus AdditionalRules. Subclasses can override UpdatePropertyValue and
 * UpdateParameterValue to change how values are read and written.
 */
using Cinch;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Parameters;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System.Threading;

namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// Base view-model class of a parameter editor.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Description of tab defined in XAML cannot be disposed.")]
    [CLSCompliant(false)]
    public class ParameterEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared change-notification arguments for the bound properties; valueEventArgs also
        /// supplies the property name that the validation rule is attached to on sensor selection.
        /// </summary>
        public static readonly PropertyChangedEventArgs valueEventArgs = ObservableHelper.CreateArgs<ParameterEditorViewModel>(x => x.Value);
        private static readonly PropertyChangedEventArgs unitEventArgs = ObservableHelper.CreateArgs<ParameterEditorViewModel>(x => x.Unit);
        public static readonly PropertyChangedEventArgs minValueEventArgs = ObservableHelper.CreateArgs<ParameterEditorViewModel>(x => x.MinValue);
        public static readonly PropertyChangedEventArgs maxValueEventArgs = ObservableHelper.CreateArgs<ParameterEditorViewModel>(x => x.MaxValue);

        /// <summary>
        /// Parameter value.
        /// </summary>
        /// <remarks>
        /// Main implementation variable is not immutable because sensor can be disconnected
        /// during edit editBox content and the last state not yet written to the model can not
        /// be lost.
        /// </remarks>
        private string valueAttribute;

        /// <summary>
        /// Association parameter unit of measure.
        /// </summary>
        private string unit;

        /// <summary>
        /// Association parameter minimum value.
        /// </summary>
        private string minValueAttribute;

        /// <summary>
        /// Association parameter maximum value.
        /// </summary>
        private string maxValueAttribute;

        public int ParameterId { get; private set; }
        protected IProjectService ProjectService { get; set; }
        protected IParameterService ParameterService { get; set; }
        protected IUserSettingService UserSettingService { get; set; }

        public ParameterEditorViewModel(int parameterId,
            IMessageBoxService msgBoxService,
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IParametersService TSFparametersService,
            ILogService logService)
            : base(msgBoxService, logService)
        {
            ParameterId = parameterId;
            ParameterService = paramService;
            ProjectService = projectService;
            UserSettingService = userSettingService;

            ParameterService.ParameterChanged += this.OnParameterServiceParameterChanged;
            projectService.SensorSelected += OnProjectServiceSensorSelected;

            // Reacts only to a change of the distance-unit parameter named by the user settings,
            // and only while a sensor is current and this parameter exists; the unit text and then
            // min, max and value are reloaded from the service.
            TSFparametersService.ParameterValueChanged += (sender,e) =>
            {
                if ((e.ParameterName == userSettingService.DistanceUnitParameterName) && ProjectService.HasCurrentSensor && ParameterService.ParameterExists(ParameterId))
                {
                    Unit = ParameterService.GetParameterUnit(ParameterService.GetParameter(ParameterId));

					UpdatePropertyValue();

                    if (GetBrokenRules().Any())
                    {
                        //force rule update
                        string temp = this.Value;
                        // The backing field is written directly so that no service write happens,
                        // and Value is announced twice, first as empty and then as the saved text,
                        // so bindings see a real change and re-read Value with its broken rules.
                        this.valueAttribute = String.Empty;
                        NotifyPropertyChanged(valueEventArgs);
                        this.valueAttribute = temp;
                        NotifyPropertyChanged(valueEventArgs);
                    }
                }
            };
            userSettingService.ApplicationLanguageChanged += OnUserSettingServiceApplicationLanguageChanged;
            this.AdditionalRules = new List<Rule>();
            this.AssociatedParameters = new List<int>();
            // Value starts as "0" until a sensor is selected or the parameter reports a change;
            // the field is set directly so construction writes nothing to the service.
            this.valueAttribute = "0";
        }

        private void OnUserSettingServiceApplicationLanguageChanged(object sender, ApplicationLanguageArgs e)
        {
            // The culture is set on the thread that raised the event before the name is translated
            // again, so the translation uses the new language.
            Thread.CurrentThread.CurrentCulture = this.UserSettingService.CultureALVATRO;
            Thread.CurrentThread.CurrentUICulture = this.UserSettingService.CultureALVATRO;

            this.UpdateDisplayName();

            if (this.GetBrokenRules().Any())
            {
                //force rule update
                string temp = this.Value;
                this.valueAttribute = String.Empty;
                this.NotifyPropertyChanged(valueEventArgs);
                this.valueAttribute = temp;
                this.NotifyPropertyChanged(valueEventArgs);
            }
        }

        /// <summary>
        /// Does nothing without a current sensor or an existing parameter, leaving the previous
        /// name and unit in place.
        /// </summary>
        private void UpdateDisplayName()
        {
            if (ProjectService.HasCurrentSensor && ParameterService.ParameterExists(ParameterId))
            {
                this.DisplayName = ParameterHelper.GetTranslatedParameterName(ParameterService.GetParameter(ParameterId));
                this.Unit = ParameterService.GetParameterUnit(ParameterService.GetParameter(ParameterId));
            }
        }

        /// <summary>
        /// AdditionalRules are only copied into the active rules on sensor selection, so rules
        /// added later take effect at the next selection; AssociatedParameters lists addresses
        /// whose changes re-announce Value.
        /// </summary>
        public List<Rule> AdditionalRules { get; protected set; }
        public List<int> AssociatedParameters { get; protected set; }

        public string Value
        {
            get { return valueAttribute; }
            set
            {
                // Setting the same text again is ignored, so no notification is raised and nothing
                // is written to the service.
                if (valueAttribute == value)
                {
                    return;
                }

                this.valueAttribute = value;
                NotifyPropertyChanged(valueEventArgs);
                // The notification goes out before the write, so if the write fails the view has
                // briefly shown the new text until OnValueChange reloads the service value.
                OnValueChange();
            }
        }

        public string Unit
        {
            get { return unit; }
            protected set
            {
                if (unit == value)
                {
                    return;
                }
                unit = value;
                NotifyPropertyChanged(unitEventArgs);
            }
        }

        public string MinValue
        {
            get { return minValueAttribute; }
            set
            {
                if (minValueAttribute == value)
                {
                    return;
                }
                minValueAttribute = value;
                NotifyPropertyChanged(minValueEventArgs);
            }
        }

        public string MaxValue
        {
            get { return maxValueAttribute; }
            set
            {
                if (maxValueAttribute == value)
                {
                    return;
                }
                maxValueAttribute = value;
                NotifyPropertyChanged(maxValueEventArgs);
            }
        }

        protected bool IgnoreRefresh { get; set; }

        private void OnProjectServiceSensorSelected(object sender, SensorEventArgs args)
        {
            // Rules from the previous sensor are dropped first; with a null sensor or a missing
            // parameter the editor is left with no rules at all.
            CleanRules();

            // Update rules on parameters by sensor capabilities
            if (args.Sensor == null || !ParameterService.ParameterExists(ParameterId))
            {
                return;
            }

            Parameter parameter = ParameterService.GetParameter(ParameterId);
            DisplayName = ParameterHelper.GetTranslatedParameterName(parameter);
            Unit = ParameterService.GetParameterUnit(parameter);

            UpdatePropertyValue();

            // The rule calls ValidateParameterValue with the current Value text each time it is
            // evaluated and reports itself broken when the result is not valid, with the result's
            // errors joined one per line as its description.
            AddRule(new ValidationResultRule(ParameterEditorViewModel.valueEventArgs.PropertyName, obj => ParameterService.ValidateParameterValue(ParameterId, Value)));

            foreach (Rule rule in AdditionalRules)
            {
                AddRule(rule);
            }
        }

        protected virtual void UpdatePropertyValue()
        {
            // While this flag is set, the three property setters below do not write back to the
            // service, because OnValueChange checks it.
            IgnoreRefresh = true;
            try
            {
                MinValue = ParameterService.ReadParameterMinValue(ParameterId);
                MaxValue = ParameterService.ReadParameterMaxValue(ParameterId);
                Value = ParameterService.ReadParameter(ParameterId);
            }
            finally
            {
                // IgnoreRefresh is cleared even when a read throws, so later edits are still written.
                IgnoreRefresh = false;
            }
        }

        /// <summary>
        /// Service event handler 
        /// </summary>
        private void OnParameterServiceParameterChanged(object sender, ParameterEventArgs e)
        {
            // A change to this parameter reloads all three values; a change to an associated
            // address only re-announces Value, so bindings re-read it without a reload.
            if (e.Parameter.Address == ParameterId)
            {
                UpdatePropertyValue();
            }
            else if (AssociatedParameters.Contains(e.Parameter.Address))
            {
                NotifyPropertyChanged(ParameterEditorViewModel.valueEventArgs);
            }
        }

        private void OnValueChange()
        {
            // Skipped during reloads and when the parameter no longer exists, so a sensor without
            // this parameter receives no write.
            if (!IgnoreRefresh && ParameterService.ParameterExists(ParameterId))
            {
                try
                {
                    UpdateParameterValue();
                }
                catch (Exception ex)
                {
                    Logger.Error(LogLayer.Presentation, nameof(ParameterEditorViewModel) + "." + nameof(OnValueChange), null, ex);
                    TreatException(ex);
                    // After a failed write, the value, min and max are re-read, so the editor
                    // shows what the service holds instead of the rejected text.
                    UpdatePropertyValue();
                }
            }
        }

        protected virtual void UpdateParameterValue()
        {
            // A null Value is replaced by writing the service default; the field then takes the
            // value read back, set directly so no second write or notification follows.
            if (Value != null)
            {
                ParameterService.WriteParameter(ParameterId, Value);
            }
            else
            {
                ParameterService.WriteParameter(ParameterId, ParameterService.ReadParameterDefaultValue(ParameterId));
                this.valueAttribute = ParameterService.ReadParameter(ParameterId);
            }
        }
    }
}
