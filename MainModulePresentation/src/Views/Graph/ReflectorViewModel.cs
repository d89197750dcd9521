/*
 * A draggable reflector marker whose position text is stored in the Reflector parameter. A
 * ParameterChanged handler reloads PositionLabel from that parameter when it changes, or when the
 * sensor mode changes while the current mode is Reflex. On each X move, the allowed bounds are
 * recomputed from the foreground and background limit parameters divided by Scale. Only moves
 * strictly between those limits reach the base and get written back. Setting PositionValue also
 * writes the label. Increment, its minimum and maximum, and IsReadOnly are plain notifying
 * properties that raise PropertyChanged only when the value changes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Cinch;
using System.Globalization;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using MainModulePresentation.Service;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public class ReflectorViewModel : VisibleGraphObjectViewModel, IIncrementableGraphObject
    {
        #region PropertyChangedEventArgs

        protected static readonly PropertyChangedEventArgs leftXBoundEventArgs = ObservableHelper.CreateArgs<ReflectorViewModel>(x => x.LeftXBound);
        private static readonly PropertyChangedEventArgs rightXBoundEventArgs = ObservableHelper.CreateArgs<ReflectorViewModel>(x => x.RightXBound);

        #endregion

        [ImportingConstructor]
        public ReflectorViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {
            this.CanMoveY = false;
            this.CanMoveX = true;

            this.Label = "GraphReflectorLbl";
            // The handler is attached to the injected service for the lifetime of that service's
            // event list.
            paramService.ParameterChanged += paramService_ParameterChanged;

            // Stepping starts at one unit; MinimumIncrement and MaximumIncrement stay 0 unless a
            // caller sets them.
            Increment = 1;
        }

        void paramService_ParameterChanged(object sender, JaldeMex.XXSoftware.BusinessModel.ServiceInterface.ParameterEventArgs e)
        {
            if (e.Parameter.Address == ParameterId.Reflector)
            {
                // The label takes the raw parameter text, so it shows whatever format the
                // parameter service stores.
                PositionLabel = ParameterService.ReadParameter(ParameterId.Reflector);
            }
            else if (e.Parameter.Address == ParameterId.SensorMode &&
                ParameterService.GetCurrentSensorMode() == JaldeMex.XXSoftware.BusinessModel.Entity.SensorDetectionMode.Reflex)
            {
                // Other sensor-mode changes leave the label untouched.
                PositionLabel = ParameterService.ReadParameter(ParameterId.Reflector);
            }
        }

        protected override void OnXPositionChanged(double value)
        {
            // Both limits are parsed with the invariant culture and divided by Scale. Non-numeric
            // text throws FormatException, and a Scale of 0 gives infinity instead of an
            // exception.
            double maxOffsetPx = double.Parse(ParameterService.ReadParameter(ParameterId.BackgroundLimit), CultureInfo.InvariantCulture)
                / Scale;
            double minOffsetPx = double.Parse(ParameterService.ReadParameter(ParameterId.ForegroundLimit), CultureInfo.InvariantCulture)
                / Scale;

            // The displayed bounds sit 2% inside the limits. For example, a minimum of 100 and a
            // maximum of 500 give LeftXBound 102 and RightXBound 490.
            this.LeftXBound = minOffsetPx * 102 / 100;
            this.RightXBound = maxOffsetPx * 98 / 100;

            // With an empty label there is nothing to write, so the move is not passed to the
            // base.
            if (!String.IsNullOrEmpty(this.PositionLabel))
            {
                // The test uses the raw limits, not the inset bounds. With limits 100 and 500, an
                // X of 101 passes here even though it lies left of LeftXBound 102, while exactly
                // 100 is rejected.
                if ((minOffsetPx < XPosition) && (maxOffsetPx > XPosition))
                {
                    base.OnXPositionChanged(value);

                    // The label text is written, not the numeric position.
                    ParameterService.WriteParameter(ParameterId.Reflector, this.PositionLabel);
                }
            }
        }

        public override double PositionValue
        {
            get
            {
                return base.PositionValue;
            }
            set
            {
                // Writing only on an actual change avoids repeated parameter writes when the same
                // value is set again.
                if (base.PositionValue != value)
                {
                    base.PositionValue = value;

                    if (!String.IsNullOrEmpty(this.PositionLabel))
                    {
                        ParameterService.WriteParameter(ParameterId.Reflector, this.PositionLabel);
                    }
                }
            }
        }

        public override object Clone()
        {
            // Bounds, increments and IsReadOnly are not copied, so the clone starts with Increment
            // 1 and default values for the rest.
            return new ReflectorViewModel(MessageBoxService, ParameterService, ProjectService, LogService)
            {
                CanMoveX = this.CanMoveX,
                CanMoveY = this.CanMoveY,
                Scale = this.Scale,
                Label = this.Label,
                PositionLabel = this.PositionLabel,
                XPosition = this.XPosition,
                YPosition = this.YPosition,
                IsVisible = this.IsVisible
            };
        }

        public void InitializePosition()
        {
            // The value is Near divided by NearReflectorWindow times 100; for example, 30 and 60
            // give 50. A window of 0 gives infinity or NaN, and the setter writes the label only
            // if it is non-empty.
            PositionValue = double.Parse(ParameterService.ReadParameter(ParameterId.Near), CultureInfo.InvariantCulture) /
                double.Parse(ParameterService.ReadParameter(ParameterId.NearReflectorWindow), CultureInfo.InvariantCulture) * 100;
        }

        /// <summary>
        /// Selection changes have no effect on this marker.
        /// </summary>
        protected override void OnSensorSelectedChange(bool isSelected)
        { }

        /// <summary>
        /// The value is recomputed on every X move and notifies only when it differs.
        /// </summary>
        public double LeftXBound
        {
            get
            {
                return this.leftXBound;
            }
            set
            {
                if (this.leftXBound == value)
                {
                    return;
                }

                this.leftXBound = value;
                NotifyPropertyChanged(leftXBoundEventArgs);
            }
        }
        public double RightXBound
        {
            get
            {
                return this.rightXBound;
            }
            set
            {
                if (this.rightXBound == value)
                {
                    return;
                }

                this.rightXBound = value;
                NotifyPropertyChanged(rightXBoundEventArgs);
            }
        }
        #region IIncrementableGraphObject Members

        private static readonly PropertyChangedEventArgs incrementEventArgs = ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.Increment);
        private static readonly PropertyChangedEventArgs maximumIncrementEventArgs = ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.MaximumIncrement);
        private static readonly PropertyChangedEventArgs minimumIncrementEventArgs = ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.MinimumIncrement);
        /// <summary>
        /// The args carry only the property name, so building them from NearViewModel still raises
        /// IsReadOnly on this object.
        /// </summary>
        private static readonly PropertyChangedEventArgs isReadOnlyEventArgs = ObservableHelper.CreateArgs<NearViewModel>(x => x.IsReadOnly);


        private double leftXBound;
        private double rightXBound;
        private double increment;
        private double maximumIncrement;
        private double minimumIncrement;
        private bool isReadOnly;

        /// <summary>
        /// This is the step size, 1 from the constructor; setting the same value again raises no
        /// notification.
        /// </summary>
        public double Increment
        {
            get
            {
                return this.increment;
            }
            set
            {
                if (this.increment == value)
                {
                    return;
                }

                this.increment = value;
                NotifyPropertyChanged(incrementEventArgs);
            }
        }

        public double MaximumIncrement
        {
            get
            {
                return this.maximumIncrement;
            }
            set
            {
                if (this.maximumIncrement == value)
                {
                    return;
                }

                this.maximumIncrement = value;
                NotifyPropertyChanged(maximumIncrementEventArgs);
            }
        }

        public double MinimumIncrement
        {
            get
            {
                return this.minimumIncrement;
            }
            set
            {
                if (this.minimumIncrement == value)
                {
                    return;
                }

                this.minimumIncrement = value;
                NotifyPropertyChanged(minimumIncrementEventArgs);
            }
        }

        #endregion

        #region IReadOnlyGraphObject Membres

        public bool IsReadOnly
        {
            get
            {
                return this.isReadOnly;
            }
            set
            {
                if (this.isReadOnly == value)
                {
                    return;
                }

                this.isReadOnly = value;
                NotifyPropertyChanged(isReadOnlyEventArgs);
            }
        }

        #endregion
    }
}
