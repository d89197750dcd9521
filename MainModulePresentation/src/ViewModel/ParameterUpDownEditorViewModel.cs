/*
 * Extends the parameter editor with increase and decrease commands for a value of a comparable
 * struct type T. Subclasses supply parsing and the stepped values. Each command is enabled only
 * while a sensor is current, the parameter exists and the parsed Value is strictly inside the
 * service maximum or minimum. Executing a command formats the new T with the invariant culture and
 * assigns it to Value, so the base class writes it to the service.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Cinch;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Parameters;

namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// Base view-model class of a parameter up/down editor.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Description of tab defined in XAML cannot be disposed.")]
    [CLSCompliant(false)]
    public abstract class ParameterUpDownEditorViewModel<T> : ParameterEditorViewModel
        where T : struct, IComparable<T>
    {
        public ParameterUpDownEditorViewModel(int parameterId,
            IMessageBoxService msgBoxService,
            IProjectService projectService,
            IParameterService paramService,
            IUserSettingService userSettingService,
            IParametersService TSFparametersService,
            ILogService logService)
            : base(parameterId, msgBoxService, projectService, paramService, userSettingService, TSFparametersService, logService)
        {
            // The lambdas ignore the command parameter; enablement is read fresh from the
            // properties below each time the command is queried.
            increaseValueCommand = new SimpleCommand<object, object>(
                x => { return CanExecuteIncreaseValueCommand; },
                x => { ExecuteIncreaseValueCommand(); });
            decreaseValueCommand = new SimpleCommand<object, object>(
                x => { return CanExecuteDecreaseValueCommand; },
                x => { ExecuteDecreaseValueCommand(); });
            projectService.SensorSelected += (sender, args) =>
            {
            };
            TSFparametersService.ParameterValueChanged += (sender, e) =>
            {
            };
        }

        private static readonly PropertyChangedEventArgs stepValueEventArgs = ObservableHelper.CreateArgs<ParameterUpDownEditorViewModel<T>>(x => x.Step);
        private static readonly PropertyChangedEventArgs isDoubleValueEventArgs = ObservableHelper.CreateArgs<ParameterUpDownEditorViewModel<T>>(x => x.IsDoubleValue);

        private T stepValue;
        private bool isDoubleValue;
        private SimpleCommand<object, object> increaseValueCommand;
        private SimpleCommand<object, object> decreaseValueCommand;

        public T Step
        {
            get { return stepValue; }
            set
            {
                // Equals is used because == is not available on an unconstrained generic struct;
                // an equal step raises no notification.
                if (stepValue.Equals(value))
                {
                    return;
                }
                stepValue = value;
                NotifyPropertyChanged(stepValueEventArgs);
            }
        }

        public bool IsDoubleValue
        {
            get { return isDoubleValue; }
            set
            {
                if (isDoubleValue.Equals(value))
                {
                    return;
                }
                isDoubleValue = value;
                NotifyPropertyChanged(isDoubleValueEventArgs);
            }
        }

        public SimpleCommand<object, object> IncreaseValueCommand
        {
            get { return this.increaseValueCommand; }
        }

        /// <summary>
        /// Compares the parsed Value with the parsed service maximum, for example Value "5" with
        /// maximum "10" gives true and "10" with "10" gives false. Any exception from parsing or
        /// reading, such as text that cannot be parsed, disables the command instead of
        /// propagating.
        /// </summary>
        private bool CanExecuteIncreaseValueCommand
        {
            get
            {
                try
                {
                    if (ProjectService.HasCurrentSensor && this.ParameterService.ParameterExists(this.ParameterId))
                    {
                        T current = ParseValue(Value);
                        return current.CompareTo(ParseValue(this.ParameterService.ReadParameterMaxValue(this.ParameterId))) < 0;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private void ExecuteIncreaseValueCommand()
        {
            try
            {
                T current = this.GetIncreasedValue();
                // Convert.ToString with the invariant culture writes numbers such as 1.5 with a
                // period whatever the user culture is; ParseValue must accept that format to read
                // it back.
                this.Value = Convert.ToString(current, CultureInfo.InvariantCulture);
            }
            catch (Exception generalException)
            {
                Logger.Error(LogLayer.Presentation, "ExecuteIncreaseValueCommand Error", null, generalException);
                this.TreatException(generalException);
            }
        }

        public SimpleCommand<object, object> DecreaseValueCommand
        {
            get { return decreaseValueCommand; }
        }

        /// <summary>
        /// Mirrors the increase check against the service minimum: enabled only while the parsed
        /// Value is strictly greater, and false on any exception.
        /// </summary>
        private bool CanExecuteDecreaseValueCommand
        {
            get
            {
                try
                {
                    if (ProjectService.HasCurrentSensor && this.ParameterService.ParameterExists(this.ParameterId))
                    {
                        T current = ParseValue(Value);
                        return current.CompareTo(ParseValue(this.ParameterService.ReadParameterMinValue(this.ParameterId))) > 0;
                    }
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private void ExecuteDecreaseValueCommand()
        {
            try
            {
                T current = this.GetDecreasedValue();
                this.Value = Convert.ToString(current, CultureInfo.InvariantCulture);
            }
            catch (Exception generalException)
            {
                Logger.Error(LogLayer.Presentation, "ExecuteDecreaseValueCommand Error", null, generalException);
                this.TreatException(generalException);
            }
        }

        /// <summary>
        /// Implementations convert service and editor text to T; throwing here disables both
        /// commands rather than failing.
        /// </summary>
        protected abstract T ParseValue(string value);

        protected abstract T GetIncreasedValue();

        protected abstract T GetDecreasedValue();
    }
}
