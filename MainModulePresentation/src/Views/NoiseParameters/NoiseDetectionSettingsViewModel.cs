/*
 * Presents the noise phase detection mode as a selectable value and keeps it in step with the
 * parameter store. StateValues lists every NoiseDetectionStateValue member. Setting
 * CurrentStateValue writes the value back as an integer string whenever the parameter exists. On
 * sensor selection the stored value is read, parsed, cast and assigned through that same setter.
 * The ValueByDefault command applies the parameter's default and reloads it the same way.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cinch;
using ALVATRO.ToolPattern.Parameters;
using MainModulePresentation.Helper;
using MainModulePresentation.ViewModel;
using System.Windows.Threading;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using System;
using MainModulePresentation.Service;

namespace MainModulePresentation.Views.NoiseParameters
{
    [CLSCompliant(false)]
    public class NoiseDetectionSettingsViewModel : ViewModelBase
    {
        #region Fields

        private static readonly PropertyChangedEventArgs stateValuesTypeEventArgs = ObservableHelper.CreateArgs<NoiseDetectionSettingsViewModel>(x => x.StateValues);
        private static readonly PropertyChangedEventArgs currentStateValueEventArgs = ObservableHelper.CreateArgs<NoiseDetectionSettingsViewModel>(x => x.CurrentStateValue);

        /// <summary>
        /// Held as object so the enum members can be bound as a plain list of choices.
        /// </summary>
        private System.Collections.Generic.List<object> stateValues;
        private object currentStateValue;

        #endregion

        #region Constructor

        public NoiseDetectionSettingsViewModel(IProjectService projectService, IParameterService paramService, IUserSettingService userSettingService, IMessageBoxService msgBoxService, IParametersService TSFparametersService, ILogService logService)
            :base(msgBoxService, logService)
        {
            // Every read and write in this class targets this single parameter id.
            NoiseDetectionStateParamIndex = ParameterId.NoisePhaseDetectMode;

            // Both services must be assigned before CurrentStateValue is set below, because that
            // setter calls ParameterService.
            ParameterService = paramService;
            ProjectService = projectService;

            // Default value;
            StateValues = Enum.GetValues(typeof(NoiseDetectionStateValue)).Cast<object>().ToList();
            // The setter runs here too, so if the parameter already exists at construction,
            // Disabled is written to it.
            CurrentStateValue = NoiseDetectionStateValue.Disabled;

            paramService.ParameterChanged += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {
                }, DispatcherPriority.Normal);
            };
            projectService.SensorSelected += (sender, args) =>
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    if (ParameterService.ParameterExists(NoiseDetectionStateParamIndex))
                    {
                        // The stored text is parsed as an int and cast to the enum, so a stored
                        // "1" becomes (NoiseDetectionStateValue)1. Non-numeric text makes
                        // int.Parse throw inside the queued action.
                        CurrentStateValue = (NoiseDetectionStateValue)int.Parse(ParameterService.ReadParameter(NoiseDetectionStateParamIndex));
                    }
                }, DispatcherPriority.Normal);
            };

            // The command is always executable, because CanExecuteValueByDefaultCommand returns
            // true.
            this.valueByDefault = new SimpleCommand<object, object>(p => this.CanExecuteValueByDefaultCommand, p => this.ExecuteValueByDefaultCommand());

        }
        #endregion

        #region Data members

        public IParameterService ParameterService { get; private set; }

        public IProjectService ProjectService { get; private set; }

        public int NoiseDetectionStateParamIndex { get; private set; }

        public System.Collections.Generic.List<object> StateValues
        {
            get { return this.stateValues; }
            set
            {
                if (this.stateValues == value)
                {
                    return;
                }

                this.stateValues = value;
                this.NotifyPropertyChanged(stateValuesTypeEventArgs);
            }
        }

        public object CurrentStateValue
        {
            get { return this.currentStateValue; }
            set
            {
                // Equals compares boxed enum values, so re-selecting the current value skips both
                // the notification and the write; when the field is null, the assignment always
                // proceeds.
                if (this.currentStateValue != null && this.currentStateValue.Equals(value))
                {
                    return;
                }

                this.currentStateValue = value;
                this.NotifyPropertyChanged(currentStateValueEventArgs);

                if (ParameterService.ParameterExists(NoiseDetectionStateParamIndex))
                {
                    // The (int) unbox requires value to be a non-null boxed int-based value; null
                    // or another boxed type throws here, after the field has already been changed.
                    ParameterService.WriteParameter(NoiseDetectionStateParamIndex, ((int)value).ToString());
                }
            }
        }
        private SimpleCommand <object, object> valueByDefault;
        public SimpleCommand<object, object> ValueByDefault
        {
            get
            {
                return this.valueByDefault;
            }
        }

        private bool CanExecuteValueByDefaultCommand
        {
            get
            {
                return true;
            }
        }
        private void ExecuteValueByDefaultCommand()
        {
            if (ParameterService.ParameterExists(NoiseDetectionStateParamIndex))
            {
                // The default is applied in the store first and then read back, so the UI shows
                // the value the store actually holds; the setter writes it again only if it
                // differs from the current value.
                ParameterService.ApplyDefaultValue(NoiseDetectionStateParamIndex);
                CurrentStateValue = (NoiseDetectionStateValue)int.Parse(ParameterService.ReadParameter(NoiseDetectionStateParamIndex));
            }
        }
        #endregion
    }
}
