/*
 * Standalone integer spinner not tied to any device parameter. Two commands move Value by Step,
 * each enabled only while Value is inside MinValue and MaxValue. Two validation rules flag Value
 * when it falls outside those limits; their messages are built on each request so they quote the
 * current limits. Each real change of Value raises both a property notification and the
 * OnValueChanged event, which lets an owner react without subscribing to PropertyChanged.
 */
using Cinch;
using MainModulePresentation.Service;
using System;
using System.ComponentModel;

namespace MainModulePresentation.ViewModel
{
    [System.CLSCompliant(false)]
    public class IntUpDownEditorViewModel : ViewModelBase
    {
        private int valueProperty;

        public IntUpDownEditorViewModel(IMessageBoxService msgBoxService, ILogService logService)
            : base(msgBoxService, logService)
        {
            this.Step = 1;
            increaseValueCommand = new SimpleCommand<object, object>(x => CanExecuteIncreaseValueCommand, x => ExecuteIncreaseValueCommand());
            decreaseValueCommand = new SimpleCommand<object, object>(x => CanExecuteDecreaseValueCommand, x => ExecuteDecreaseValueCommand());

            // The rule ignores its argument x and reads Value from this instance directly; format
            // fills the limit into the translated message each time it is shown.
            this.AddRule(new DynamicDescriptionRule(ValueEventArgs.PropertyName, () => 
                string.Format(JaldeMex.XXSoftware.Common.Resource.Translation.BusinessErrorValidationMessageGreaterThanMax, this.MaxValue),
                x => Value > MaxValue));

            this.AddRule(new DynamicDescriptionRule(ValueEventArgs.PropertyName, () =>
                string.Format(JaldeMex.XXSoftware.Common.Resource.Translation.BusinessErrorValidationMessageLowerThanMin, this.MinValue),
                x => Value < MinValue));

        }

        /// <summary>
        /// Raised only when Value actually changes, with null event data, so handlers must read
        /// Value from the sender.
        /// </summary>
        public event EventHandler OnValueChanged;

        public static readonly PropertyChangedEventArgs ValueEventArgs = ObservableHelper.CreateArgs<IntUpDownEditorViewModel>(x => x.Value);

        public int Step { get; set; }

        public int Value
        {
            get
            {
                return this.valueProperty;
            }
            set
            {
                // Assigning the same number returns early, so neither the notification nor
                // OnValueChanged fires.
                if (value == this.valueProperty)
                {
                    return;
                }

                this.valueProperty = value;
                NotifyPropertyChanged(ValueEventArgs);
                if (OnValueChanged != null)
                {
                    OnValueChanged(this, null);
                }
            }
        }


        /// <summary>
        /// MinValue and MaxValue both start at 0, so until they are set neither command can execute
        /// and any non-zero Value breaks a rule.
        /// </summary>
        private int minValue;

        public int MinValue
        {
            get
            {
                return minValue;
            }
            set
            {
                if (minValue == value)
                {
                    return;
                }

                minValue = value;
                NotifyPropertyChanged(minValueEventArgs);
            }
        }

        private static readonly PropertyChangedEventArgs minValueEventArgs = ObservableHelper.CreateArgs<IntUpDownEditorViewModel>(x => x.MinValue);



        private int maxValue;

        public int MaxValue
        {
            get
            {
                return maxValue;
            }
            set
            {
                if (maxValue == value)
                {
                    return;
                }

                maxValue = value;
                NotifyPropertyChanged(maxValueEventArgs);
            }
        }

        private static readonly PropertyChangedEventArgs maxValueEventArgs = ObservableHelper.CreateArgs<IntUpDownEditorViewModel>(x => x.MaxValue);



        private SimpleCommand<object, object> increaseValueCommand;

        public SimpleCommand<object, object> IncreaseValueCommand
        {
            get { return increaseValueCommand; }
        }

        /// <summary>
        /// Increase is enabled only while Value is below MaxValue; Step is not considered, so with
        /// Value 9, MaxValue 10 and Step 5 the command moves to 14, and the max rule then reports
        /// it.
        /// </summary>
        private bool CanExecuteIncreaseValueCommand
        {
            get
            {
                try
                {
                    var i = Value;
                    return i < MaxValue;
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
                Value = GetIncreasedValue();
            }
            catch (Exception ex)
            {
                ALVATRO.ToolPattern.Logging.Logger.Error(2u, "ExecuteIncreaseValueCommand Error", null, ex);
                TreatException(ex);
            }
        }



        private SimpleCommand<object, object> decreaseValueCommand;

        public SimpleCommand<object, object> DecreaseValueCommand
        {
            get { return decreaseValueCommand; }
        }

        /// <summary>
        /// Decrease is enabled only while Value is above MinValue, on the same terms as the
        /// increase check.
        /// </summary>
        private bool CanExecuteDecreaseValueCommand
        {
            get
            {
                try
                {
                    var i = Value;
                    return i > MinValue;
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
                Value = GetDecreasedValue();
            }
            catch (Exception ex)
            {
                ALVATRO.ToolPattern.Logging.Logger.Error(2u, "ExecuteDecreaseCycleTimeCommand Error", null, ex);
                TreatException(ex);
            }
        }



        /// <summary>
        /// No clamping happens here, so a result outside MinValue or MaxValue is left to the
        /// validation rules to report.
        /// </summary>
        protected int GetDecreasedValue()
        {
            return Value - Step;
        }

        protected int GetIncreasedValue()
        {
            return Value + Step;
        }

        /// <summary>
        /// Force Notification on the "valueProperty" property.
        /// </summary>
        public void NotifyValueChanged()
        {
            // Raises the Value notification without changing the value, so bindings and rules
            // re-read it even when the setter would return early.
            NotifyPropertyChanged(ValueEventArgs);
        }
    }


}
