/*
 * Models a graph marker for the Near position that can only move along the X axis and carries
 * increment bounds for stepping. Its Label chooses which parameter address validates the typed
 * position and whether the line is drawn solid or dashed. OnSensorSelectedChange rebuilds the
 * validation rules on each sensor selection change. Clone copies the positional and increment
 * state into a fresh instance that shares the same services.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Media;
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public class NearViewModel : VisibleGraphObjectViewModel, IIncrementableGraphObject
    {
        /// <summary>
        /// Position1Address and Position2Address are the parameter addresses whose validation is
        /// attached to PositionLabel, chosen by the marker's Label.
        /// </summary>
        private const int Position1Address = ParameterId.Near;

        private const int Position2Address = ParameterId.Near2;

        private double increment;

        /// <summary>
        /// Built from the interface expression so the raised property name is the one
        /// IIncrementableGraphObject consumers listen for.
        /// </summary>
        private static readonly PropertyChangedEventArgs incrementEventArgs =
            ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.Increment);

        private double maximumIncrement;

        private static readonly PropertyChangedEventArgs maximumIncrementEventArgs =
            ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.MaximumIncrement);

        private double minimumIncrement;

        private static readonly PropertyChangedEventArgs minimumIncrementEventArgs =
            ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.MinimumIncrement);

        private bool isReadOnly;

        private static readonly PropertyChangedEventArgs isReadOnlyEventArgs =
            ObservableHelper.CreateArgs<NearViewModel>(x => x.IsReadOnly);

        private DoubleCollection strokeDashArray;

        private static readonly PropertyChangedEventArgs strokeDashArrayEventArgs =
            ObservableHelper.CreateArgs<NearViewModel>(x => x.StrokeDashArray);

        #region constructor

        public NearViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {
            // Defaults give an X-only, visible, solid Near 1 marker with a step of 1; subclasses
            // overwrite Label and IsVisible after this runs.
            CanMoveY = false;
            CanMoveX = true;
            Label = "GraphNear1Lbl";
            IsVisible = true;
            Increment = 1;
            // Dash 1 and gap 0 draw a solid line; Near 2 uses {2, 2} for a dashed one.
            StrokeDashArray = new DoubleCollection() { 1, 0 };
        }

        #endregion

        #region properties

        public double Increment
        {
            get { return increment; }
            set
            {
                // Exact double comparison: assigning an equal value raises no notification.
                if (increment == value)
                    return;
                increment = value;
                NotifyPropertyChanged(incrementEventArgs);
            }
        }

        public double MaximumIncrement
        {
            get { return maximumIncrement; }
            set
            {
                if (maximumIncrement == value)
                    return;
                maximumIncrement = value;
                NotifyPropertyChanged(maximumIncrementEventArgs);
            }
        }

        public double MinimumIncrement
        {
            get { return minimumIncrement; }
            set
            {
                if (minimumIncrement == value)
                    return;
                minimumIncrement = value;
                NotifyPropertyChanged(minimumIncrementEventArgs);
            }
        }

        public bool IsReadOnly
        {
            get { return isReadOnly; }
            set
            {
                if (isReadOnly == value)
                    return;
                isReadOnly = value;
                NotifyPropertyChanged(isReadOnlyEventArgs);
            }
        }

        public DoubleCollection StrokeDashArray
        {
            get { return strokeDashArray; }
            set
            {
                // This is a reference comparison, so a new collection with the same numbers still
                // notifies.
                if (strokeDashArray == value)
                    return;
                strokeDashArray = value;
                NotifyPropertyChanged(strokeDashArrayEventArgs);
            }
        }

        #endregion

        #region override

        /// <summary>
        /// Builds a new instance with the same services and copies these members. IsReadOnly and
        /// IsVisible take the constructor's values, and the clone shares this instance's
        /// StrokeDashArray collection.
        /// </summary>
        public override object Clone()
        {
            return new NearViewModel(MessageBoxService, ParameterService, ProjectService, LogService)
            {
                CanMoveX = CanMoveX,
                CanMoveY = CanMoveY,
                Scale = Scale,
                Label = Label,
                PositionLabel = PositionLabel,
                XPosition = XPosition,
                YPosition = YPosition,
                Increment = Increment,
                MaximumIncrement = MaximumIncrement,
                MinimumIncrement = MinimumIncrement,
                StrokeDashArray = StrokeDashArray
            };
        }

        protected override void OnSensorSelectedChange(bool isSelected)
        {
            // Clearing first keeps rules from piling up across selections; with isSelected false
            // the marker ends with no rules.
            CleanRules();
            if (isSelected)
            {
                #region Near 1 / Threshold 1
                // Both the Near 1 and Threshold 1 labels validate against the first address. A
                // label matching none of the four names gets no rule.
                if (Label == "GraphNear1Lbl" || Label == "GraphThreshold1Lbl")
                {
                    AddRule(new ValidationResultRule(PositionValueEventArgs.PropertyName,
                        obj => ParameterService.ValidateParameterValue(Position1Address, PositionLabel)));
                    StrokeDashArray = new DoubleCollection() { 1, 0 };
                }
                #endregion

                #region Near 2 / Threshold 2
                else if (Label == "GraphNear2Lbl" || Label == "GraphThreshold2Lbl")
                {
                    // On a single-output sensor a Near 2 / Threshold 2 marker gets no rule and
                    // keeps its current dash pattern.
                    if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                    {
                        AddRule(new ValidationResultRule(PositionValueEventArgs.PropertyName,
                            obj =>
                                ParameterService.ValidateParameterValue(Position2Address,
                                    PositionLabel)));
                        StrokeDashArray = new DoubleCollection() { 2, 2 };
                    }
                }
                #endregion
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Zeroes only the increment bounds before the base reset; Increment itself keeps its
        /// value.
        /// </summary>
        public override void ResetViewModelValues()
        {
            MaximumIncrement = 0;
            MinimumIncrement = 0;
            base.ResetViewModelValues();
        }

        #endregion
    }
}
