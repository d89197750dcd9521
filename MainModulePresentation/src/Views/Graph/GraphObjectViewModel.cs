/*
 * Holds the bindable state of a draggable graph element for an abstract base view model: a percent
 * position on each axis, a displayed position label, a scale and neighbouring bound view models.
 * XPosition and PositionLabel are linked through Scale. A positive XPosition is multiplied by
 * Scale and rounded into the label text. Setting the label, or PositionValue, divides the parsed
 * number by Scale to get back to xPosition. Changes to the backing fields are published through
 * cached PropertyChangedEventArgs. Subclasses supply cloning and react to sensor selection through
 * OnSensorSelectedChange.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Views.Graph
{
    [SuppressMessage("Design", "CA1034:Nested types should not be visible")]
    [System.CLSCompliant(false)]
    public abstract class GraphObjectViewModel : ViewModelBase, ICloneable
    {
        private static readonly PropertyChangedEventArgs xPositionEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.XPosition);
        private static readonly PropertyChangedEventArgs yPositionEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.YPosition);
        private static readonly PropertyChangedEventArgs canMoveYEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.CanMoveY);
        private static readonly PropertyChangedEventArgs canMoveXEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.CanMoveX);
        /// <summary>
        /// These two arguments objects are not private, so derived types and outside code can raise
        /// the label and value notices themselves.
        /// </summary>
        public static readonly PropertyChangedEventArgs PositionLabelEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.PositionLabel);
        protected static readonly PropertyChangedEventArgs PositionValueEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.PositionValue);
        private static readonly PropertyChangedEventArgs labelEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.Label);
        private static readonly PropertyChangedEventArgs scaleEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.Scale);
        private static readonly PropertyChangedEventArgs rightBoundEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.RightBound);
        private static readonly PropertyChangedEventArgs leftBoundEventArgs = ObservableHelper.CreateArgs<GraphObjectViewModel>(x => x.LeftBound);
        private double xPosition;
        private double yPosition;
        private bool canMoveY;
        private bool canMoveX;
        private string positionLabel;
        private string label;
        private double scale;
        private GraphObjectViewModel rightBound;
        private GraphObjectViewModel leftBound;
        private bool isSensorSelected;

        public abstract object Clone();

        protected abstract void OnSensorSelectedChange(bool isSelected);

        protected IParameterService ParameterService { get; set; }

        protected IProjectService ProjectService { get; set; }

        protected GraphObjectViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService)
        : base(msgBoxService, logService)
        {
            ParameterService = paramService;
            ProjectService = projectService;
        }

        public double XPosition
        {
            get
            {
                return xPosition;
            }

            set
            {
                if (xPosition == value)
                {
                    return;
                }

                this.xPosition = value;
                NotifyPropertyChanged(xPositionEventArgs);

                // Only a positive value updates the label text, so 0 or a negative value leaves
                // PositionLabel unchanged.
                if (value > 0)
                {
                    OnXPositionChanged(value);
                }
            }
        }

        protected virtual void OnXPositionChanged(double value)
        {
            // Example: XPosition 12.345 with Scale 2 gives 24.69, which is shown as "25" in
            // millimetres and "24.69" in inches.
            double displayValue = value * Scale;
            int numberOfDecimal = 0;
            switch (DistanceUnit)
            {
                case UserDistanceUnit.Millimeter:
                    numberOfDecimal = 0;
                    break;
                case UserDistanceUnit.Inch:
                    numberOfDecimal = 2;
                    break;
                // Any other unit keeps 0 decimals.
                default:
                    break;
            }

            // The text is written in invariant culture so that PositionValue can parse it back
            // with the same culture.
            UpdateXPositionDisplay(Math.Round(displayValue, numberOfDecimal).ToString(CultureInfo.InvariantCulture));
        }

        public double YPosition
        {
            get
            {
                return yPosition;
            }

            set
            {
                if (yPosition == value)
                {
                    return;
                }

                yPosition = value;
                NotifyPropertyChanged(yPositionEventArgs);
            }
        }

        public virtual bool CanMoveY
        {
            get
            {
                return canMoveY;
            }

            set
            {
                if (canMoveY == value)
                {
                    return;
                }

                canMoveY = value;
                NotifyPropertyChanged(canMoveYEventArgs);
            }
        }

        public virtual bool CanMoveX
        {
            get
            {
                return canMoveX;
            }

            set
            {
                if (canMoveX == value)
                {
                    return;
                }

                canMoveX = value;
                NotifyPropertyChanged(canMoveXEventArgs);
            }
        }

        public string PositionLabel
        {
            get
            {
                return positionLabel;
            }

            set
            {
                if (positionLabel == value)
                {
                    return;
                }

                positionLabel = value;
                NotifyPropertyChanged(PositionLabelEventArgs);

                // notifier le changement du value
                NotifyPropertyChanged(PositionValueEventArgs);

                // Modifier la position X
                if (!string.IsNullOrEmpty(value))
                {
                    // The label is turned back into a position by writing the field directly,
                    // which skips OnXPositionChanged and so does not rewrite the label the user
                    // just set. Example: "50" with Scale 2 gives xPosition 25; a Scale of 0 gives
                    // infinity or NaN. An empty label leaves xPosition unchanged.
                    xPosition = PositionValue / Scale;
                    NotifyPropertyChanged(xPositionEventArgs);
                }
            }
        }

        public virtual double PositionValue
        {
            get
            {
                // Null or text that cannot be parsed gives 0.
                if (double.TryParse(positionLabel, NumberStyles.Number, CultureInfo.InvariantCulture, out double value))
                {
                    return value;
                }

                return 0;
            }

            set
            {
                // The comparison uses the parsed label, so a value equal to the current parsed
                // text returns early.
                if (PositionValue == value)
                {
                    return;
                }

                // The PositionLabel setter already recomputes xPosition from the new text; the
                // following lines raise the label notice again and also send the value through the
                // XPosition setter.
                PositionLabel = value.ToString(CultureInfo.InvariantCulture);

                // notifier le changement du value
                NotifyPropertyChanged(PositionLabelEventArgs);

                // Modifier la position X
                XPosition = value / Scale;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }

            set
            {
                if (label == value)
                {
                    return;
                }

                label = value;
                NotifyPropertyChanged(labelEventArgs);
            }
        }

        public double Scale
        {
            get
            {
                return scale;
            }

            set
            {
                if (scale == value)
                {
                    return;
                }

                scale = value;
                NotifyPropertyChanged(scaleEventArgs);
            }
        }

        public virtual bool HasBound
        {
            // The result is true when at least one neighbour is set.
            get { return RightBound != null || LeftBound != null; }
        }

        public GraphObjectViewModel RightBound
        {
            get
            {
                return rightBound;
            }

            set
            {
                if (rightBound == value)
                {
                    return;
                }

                rightBound = value;
                NotifyPropertyChanged(rightBoundEventArgs);
            }
        }

        public GraphObjectViewModel LeftBound
        {
            get
            {
                return leftBound;
            }

            set
            {
                if (leftBound == value)
                {
                    return;
                }

                leftBound = value;
                NotifyPropertyChanged(leftBoundEventArgs);
            }
        }

        public void UpdateXPositionDisplay(string value)
        {
            // update in non observable
            positionLabel = value;

            // Effectue les changement à l'IHM
            NotifyPropertyChanged(PositionLabelEventArgs);

            // notifier le changement du value
            NotifyPropertyChanged(PositionValueEventArgs);
        }

        public void SetPositionLabel(double value)
        {
            // This goes through the setter, unlike UpdateXPositionDisplay, so xPosition is
            // recomputed from the number divided by Scale.
            PositionLabel = value.ToString(CultureInfo.InvariantCulture);
        }

        public bool IsSensorSelected
        {
            get { return isSensorSelected; }
            set
            {
                // There is no equality check, so the hook runs on every assignment, even when the
                // value is the same.
                isSensorSelected = value;
                OnSensorSelectedChange(value);
            }
        }

        /// <summary>
        /// This is a plain property that raises no notice; the unit is read each time
        /// OnXPositionChanged formats the label.
        /// </summary>
        public UserDistanceUnit DistanceUnit { get; set; }

        public virtual void ResetViewModelValues()
        {
            // Order matters. The empty label leaves xPosition alone. PositionValue = 0 then
            // returns early because an empty label already parses to 0. Scale is set to 0 before
            // XPosition, and XPosition = 0 skips OnXPositionChanged because the value is not
            // positive, so the label stays empty.
            LeftBound = null;
            PositionLabel = String.Empty;
            PositionValue = 0;
            RightBound = null;
            Scale = 0;
            XPosition = 0;
            YPosition = 0;
        }

        public virtual void NotifyAllChanged()
        {
            // These notices are raised even though no value changed, so bound views read these
            // properties again.
            NotifyPropertyChanged(canMoveXEventArgs);
            NotifyPropertyChanged(canMoveYEventArgs);
            NotifyPropertyChanged(labelEventArgs);
            NotifyPropertyChanged(leftBoundEventArgs);
            NotifyPropertyChanged(PositionLabelEventArgs);
            NotifyPropertyChanged(PositionValueEventArgs);
            NotifyPropertyChanged(scaleEventArgs);
            NotifyPropertyChanged(xPositionEventArgs);
            NotifyPropertyChanged(yPositionEventArgs);
        }
    }
}
