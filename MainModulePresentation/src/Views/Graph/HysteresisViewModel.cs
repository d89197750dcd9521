/*
 * Keeps a hysteresis marker on the graph in two-way sync with one hysteresis parameter. The
 * marker's position equals the associated marker's position plus or minus the parameter value.
 * When its own parameter or a Far/Near parameter changes, the position is recomputed on the UI
 * dispatcher. When the position changes, the parameter value is written back. The positionChanging
 * flag stops each direction from echoing into the other. Visibility is the user's choice combined
 * with whether the stored parameter value currently validates. Selecting a sensor installs a
 * validation rule and then resyncs the position.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Threading;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public class HysteresisViewModel : AssociatedGraphObjectViewModel, IIncrementableGraphObject
    {
        private static readonly PropertyChangedEventArgs incrementEventArgs = 
            ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.Increment);

        private static readonly PropertyChangedEventArgs maximumIncrementEventArgs =
            ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.MaximumIncrement);

        private static readonly PropertyChangedEventArgs minimumIncrementEventArgs =
            ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.MinimumIncrement);

        private static readonly PropertyChangedEventArgs isReadOnlyEventArgs =
            ObservableHelper.CreateArgs<FarViewModel>(x => x.IsReadOnly);

        /// <summary>
        /// This is one of the four hysteresis ids, and it decides the sign used by both
        /// conversions.
        /// </summary>
        private int parameterId;
        /// <summary>
        /// This is set while syncing in either direction. The PositionValue set or ParameterChanged
        /// event that the sync causes then does not trigger the opposite sync.
        /// </summary>
        private bool positionChanging;
        /// <summary>
        /// Visibility last requested from outside, kept apart from the validity-driven value so it
        /// can be restored.
        /// </summary>
        private bool visibilityByUser;
        private bool ownVisibilityChanging;
        private double increment;
        private double maximumIncrement;
        private double minimumIncrement;
        private bool isReadOnly;

        public HysteresisViewModel(int paramId, IMessageBoxService msgBoxService, IParameterService paramService,
            IProjectService projectService, ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {
            this.parameterId = paramId;

            paramService.ParameterChanged += OnParamServiceParameterChanged;

            CanMoveX = false;
            CanMoveY = false;
        }

        private void OnParamServiceParameterChanged(object sender, ParameterEventArgs e)
        {
            // A change to this marker's own parameter or to any Far/Near parameter recomputes the
            // position, unless a sync is already under way.
            if (!this.positionChanging &&
                (e.Parameter.Address == this.parameterId
                 || e.Parameter.Address == ParameterId.Far
                 || e.Parameter.Address == ParameterId.Near
                 || e.Parameter.Address == ParameterId.Far2
                 || e.Parameter.Address == ParameterId.Near2))
                OnAssociatedObjectXPositionChanged();
        }

        protected override void OnAssociatedObjectXPositionChanged()
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                // The same guard is checked again because the work runs later on the dispatcher,
                // when the flag may have changed.
                if (ObserveAssociatedObject && ParameterService.ParameterExists(parameterId) && !positionChanging)
                {
                    // With the flag set, the PositionValue assignments below do not write the
                    // parameter back.
                    positionChanging = true;
                    // The value is parsed culture-invariantly with exponents allowed, so "1.5E2"
                    // gives 150. A non-numeric string throws inside this dispatcher callback.
                    double hysteresisValue = double.Parse(ParameterService.ReadParameter(parameterId),
                            NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture);
                    switch (parameterId)
                    {
                        // For a Far marker, an associated position of 100 and a hysteresis of 5
                        // give a position of 105. MinimumIncrement becomes 100.
                        case ParameterId.HysteresisFar:
                        case ParameterId.HysteresisFar2:
                            PositionValue = hysteresisValue + AssociatedObject.PositionValue;
                            MinimumIncrement = AssociatedObject.PositionValue;
                            break;
                        // For a Near marker, the same numbers give 100 - 5 = 95, and
                        // MaximumIncrement becomes 100. Unlisted ids leave the position untouched.
                        case ParameterId.HysteresisNear:
                        case ParameterId.HysteresisNear2:
                            PositionValue = AssociatedObject.PositionValue - hysteresisValue;
                            MaximumIncrement = AssociatedObject.PositionValue;
                            break;
                    }

                    positionChanging = false;
                    UpdateVisibilityFromParamValidity();
                }
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// The copy comes from the constructor, so it subscribes to ParameterChanged on its own.
        /// Assigning IsVisible through the setter also records the copy's visibilityByUser.
        /// </summary>
        public override object Clone()
        {
            var copyHys = new HysteresisViewModel(this.parameterId, this.MessageBoxService, this.ParameterService, this.ProjectService, this.LogService)
            {
                CanMoveX = this.CanMoveX,
                CanMoveY = this.CanMoveY,
                Scale = this.Scale,
                Label = this.Label,
                PositionLabel = this.PositionLabel,
                XPosition = this.XPosition,
                YPosition = this.YPosition,
                IsReadOnly = IsReadOnly,
                IsVisible = IsVisible,
                Increment = Increment,
                MaximumIncrement = MaximumIncrement,
                MinimumIncrement = MinimumIncrement
            };

            return copyHys;
        }

        protected override void OnSensorSelectedChange(bool isSelected)
        {
            // Rules are cleared on every selection change so they do not pile up. A deselected
            // sensor ends with no rule.
            CleanRules();
            if (isSelected)
            {
                // The rule checks the value implied by the current position, not the stored one.
                // For example, a Far marker at 103 with the associated marker at 100 validates
                // "3". If the parameter does not exist, the rule passes.
                AddRule(new ValidationResultRule(GraphObjectViewModel.PositionValueEventArgs.PropertyName, obj =>
                {
                    if (ParameterService.ParameterExists(this.parameterId))
                    {
                        double paramValue = GetParameterValueFromPosition();

                        return ParameterService.ValidateParameterValue(parameterId,
                            paramValue.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                        return new JaldeMex.XXSoftware.BusinessModel.Dto
                                .ValidationResult(true, null);
                }));

                // Once the rule is in place, the position is resynced from the stored parameter.
                OnAssociatedObjectXPositionChanged();
            }
        }

        /// <summary>
        /// This is the inverse of the mapping in OnAssociatedObjectXPositionChanged, and any other
        /// parameter id yields 0.
        /// </summary>
        private double GetParameterValueFromPosition()
        {
            double paramValue = 0;
            switch (parameterId)
            {
                case ParameterId.HysteresisFar:
                case ParameterId.HysteresisFar2:
                    paramValue = PositionValue - AssociatedObject.PositionValue;
                    break;
                case ParameterId.HysteresisNear:
                case ParameterId.HysteresisNear2:
                    paramValue = AssociatedObject.PositionValue - PositionValue;
                    break;
            }

            return paramValue;
        }

        public override double PositionValue
        {
            get
            {
                return base.PositionValue;
            }
            set
            {
                // Only a real change reaches the base setter and the write-back.
                if (PositionValue != value)
                {
                    base.PositionValue = value;
                    OnPositionChanged();
                }
            }
        }

        protected void OnPositionChanged()
        {
            // A hidden or unobserved marker never writes its parameter, and neither does a change
            // made during a sync.
            if (ObserveAssociatedObject && IsVisible && !positionChanging)
            {
                positionChanging = true;

                ParameterService.WriteParameter(parameterId,
                    GetParameterValueFromPosition().ToString(CultureInfo.InvariantCulture));

                positionChanging = false;
            }
        }

        protected override void OnVisibilityChanged()
        {
            // The visibility is recomputed only when a sensor is loaded and the parameter exists.
            if (ProjectService.HasCurrentSensor && ParameterService.ParameterExists(parameterId))
            {
                UpdateVisibilityFromParamValidity();
            }
        }

        private void UpdateVisibilityFromParamValidity()
        {
            UIDispatcherHelper.InvokeAsync(() =>
            {
                ownVisibilityChanging = true;

                // The non-short-circuit & always runs validation. If the user chose visible but
                // the value is invalid, the marker hides, but visibilityByUser stays true, so the
                // marker reappears once the value validates.
                IsVisible = visibilityByUser & (ParameterService.ValidateParameterValue(
                    parameterId, ParameterService.ReadParameter(parameterId))).IsValid;

                ownVisibilityChanging = false;
            }, DispatcherPriority.Normal);
        }

        public override bool IsVisible
        {
            get
            {
                return base.IsVisible;
            }
            set
            {
                // Outside assignments record user intent, while assignments made by
                // UpdateVisibilityFromParamValidity only change the displayed state.
                if (!ownVisibilityChanging)
                {
                    visibilityByUser = value;
                }
                base.IsVisible = value;
            }
        }

        public double Increment
        {
            get
            {
                return increment;
            }

            set
            {
                // Like the other setters below, this notifies only when the value actually
                // changes.
                if (increment != value)
                {
                    increment = value;
                    NotifyPropertyChanged(incrementEventArgs);
                }
            }
        }

        public double MaximumIncrement
        {
            get
            {
                return maximumIncrement;
            }

            set
            {
                if (maximumIncrement != value)
                {
                    maximumIncrement = value;
                    NotifyPropertyChanged(maximumIncrementEventArgs);
                }
            }
        }

        public double MinimumIncrement
        {
            get
            {
                return minimumIncrement;
            }

            set
            {
                if (minimumIncrement != value)
                {
                    minimumIncrement = value;
                    NotifyPropertyChanged(minimumIncrementEventArgs);
                }
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }

            set
            {
                if (isReadOnly != value)
                {
                    isReadOnly = value;
                    NotifyPropertyChanged(isReadOnlyEventArgs);
                }
            }
        }
    }
}
