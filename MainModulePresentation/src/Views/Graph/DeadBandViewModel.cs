/*
 * Four graph-marker view models that share the services passed to VisibleGraphObjectViewModel.
 * Each overrides Clone to build a new instance on the same services and copy a chosen set of
 * properties. Each also overrides OnSensorSelectedChange: when a sensor is selected, the deadband,
 * far and foreground-limit markers clear their validation rules and add one that checks their
 * PositionLabel through ParameterService.ValidateParameterValue under a parameter id. Deadband and
 * foreground limit build their Label from a translated format string and PositionLabel. Far
 * chooses its parameter and line dash pattern from its Label key, and echo only adds a Power
 * value.
 */
using System;
using System.ComponentModel;

using Cinch;

using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.Views.Graph
{
    using MainModulePresentation.Service;
    using MainModulePresentation.ViewModel;

    using JaldeMex.XXSoftware.BusinessModel.Dto;

    [System.CLSCompliant(false)]
    public class DeadBandViewModel : VisibleGraphObjectViewModel
    {
        /// <summary>
        /// The marker is fixed on both axes. UpdateLabel runs here so that Label has text before
        /// any sensor is selected, using whatever PositionLabel holds at construction.
        /// </summary>
        public DeadBandViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService) : base(msgBoxService, paramService, projectService, logService)
        {
            CanMoveY = false;
            CanMoveX = false;
            IsVisible = true;

            UpdateLabel();
        }

        /// <summary>
        /// IsVisible is not copied, so a clone always starts visible from the constructor. Label is
        /// copied as it stands rather than rebuilt from PositionLabel.
        /// </summary>
        public override object Clone()
        {
            return new DeadBandViewModel(MessageBoxService, ParameterService, ProjectService, LogService)
            {
                Scale = Scale,
                CanMoveX = CanMoveX,
                CanMoveY = CanMoveY,
                PositionLabel = PositionLabel,
                Label = Label,
                XPosition = XPosition,
                YPosition = YPosition
            };
        }

        /// <summary>
        /// CleanRules runs first so that rules from an earlier selection never pile up. On
        /// deselection the marker is left with no rules. On selection the rule is registered under
        /// the PositionLabel property name and validates PositionLabel as the Deadband parameter,
        /// and then the label is rebuilt with the current value.
        /// </summary>
        protected override void OnSensorSelectedChange(bool isSelected)
        {
            CleanRules();

            if (isSelected)
            {
                AddRule(new ValidationResultRule(PositionLabelEventArgs.PropertyName,
                                                 obj => ParameterService.ValidateParameterValue((int)ParameterId.Deadband, PositionLabel)));

                UpdateLabel();
            }
        }

        /// <summary>
        /// string.Format puts PositionLabel into the placeholder of the translated template. This
        /// class calls it only from the constructor and on selection, so the label does not follow
        /// later PositionLabel changes unless something calls it again.
        /// </summary>
        public void UpdateLabel()
        {
            Label = string.Format(Translation.GraphDeadbandLbl, PositionLabel);
        }
    }

    [System.CLSCompliant(false)]
    public class EchoViewModel : VisibleGraphObjectViewModel
    {
        /// <summary>
        /// The echo starts hidden at X 0, Y 50 with Power 100.
        /// </summary>
        public EchoViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService) : base(msgBoxService, paramService, projectService, logService)
        {
            IsVisible = false;
            Power = 100;
            XPosition = 0;
            YPosition = 50;
        }

        /// <summary>
        /// Unlike the deadband clone, this copies IsVisible. Power is not copied, so every clone
        /// starts with Power 100 from the constructor.
        /// </summary>
        public override object Clone()
        {
            return new EchoViewModel(MessageBoxService, ParameterService, ProjectService, LogService)
            {
                Scale = Scale,
                CanMoveX = CanMoveX,
                CanMoveY = CanMoveY,
                Label = Label,
                PositionLabel = PositionLabel,
                XPosition = XPosition,
                YPosition = YPosition,
                IsVisible = IsVisible
            };
        }

        /// <summary>
        /// The echo has no parameter to validate, and because this does not call CleanRules, any
        /// rules it already holds are kept.
        /// </summary>
        protected override void OnSensorSelectedChange(bool isSelected)
        {
        }


        #region [Power Member]
        /// <summary>
        /// The event args are built once from the lambda and reused by every notification instead
        /// of being recreated on each set.
        /// </summary>
        private static readonly PropertyChangedEventArgs powerEventArgs = ObservableHelper.CreateArgs<EchoViewModel>(x => x.Power);

        private double power;

        public double Power
        {
            get { return power; }
            set
            {
                // An exact double comparison. Setting the same value raises no PropertyChanged.
                if (power == value)
                    return;

                power = value;
                NotifyPropertyChanged(powerEventArgs);
            }
        }
        #endregion
    }

    [System.CLSCompliant(false)]
    public class FarViewModel : VisibleGraphObjectViewModel, IIncrementableGraphObject
    {
        /// <summary>
        /// Only horizontal movement is allowed. Label holds the key "GraphFar1Lbl", not translated
        /// text, because OnSensorSelectedChange compares Label against these keys to pick the
        /// parameter. The dash array {1, 0} draws a solid line.
        /// </summary>
        public FarViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService) : base(msgBoxService, paramService, projectService, logService)
        {
            CanMoveY = false;
            CanMoveX = true;
            Label = "GraphFar1Lbl";
            IsVisible = true;
            Increment = 1;
            StrokeDashArray = new System.Windows.Media.DoubleCollection(new[] { 1d, 0d });
        }

        #region [IsReadOnlyMember Member]
        private static readonly PropertyChangedEventArgs isReadOnlyEventArgs = ObservableHelper.CreateArgs<FarViewModel>(x => x.IsReadOnly);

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

        private bool isReadOnly;
        #endregion

        #region [Increment Member]
        /// <summary>
        /// The args are built from the interface member, and the property name they carry is the
        /// same "Increment".
        /// </summary>
        private static readonly PropertyChangedEventArgs incrementEventArgs = ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.Increment);

        public double Increment
        {
            get { return increment; }
            set
            {
                if(increment == value)
                    return;

                increment = value;
                NotifyPropertyChanged(incrementEventArgs);
            }
        }

        private double increment;
        #endregion

        #region [MaximumIncrement Member]
        private static readonly PropertyChangedEventArgs maximumIncrementEventArgs = ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.MaximumIncrement);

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

        private double maximumIncrement;
        #endregion

        #region [MinimumIncrement Member]
        private static readonly PropertyChangedEventArgs minimumIncrementEventArgs = ObservableHelper.CreateArgs<IIncrementableGraphObject>(x => x.MinimumIncrement);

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

        private double minimumIncrement;
        #endregion

        #region [StrokeDashArray Member]
        private static readonly PropertyChangedEventArgs strokeDashArrayEventArgs = ObservableHelper.CreateArgs<FarViewModel>(x => x.StrokeDashArray);

        public System.Windows.Media.DoubleCollection StrokeDashArray
        {
            get { return strokeDashArray; }
            set
            {
                if (strokeDashArray == value)
                    return;

                strokeDashArray = value;
                NotifyPropertyChanged(strokeDashArrayEventArgs);
            }
        }

        private System.Windows.Media.DoubleCollection strokeDashArray;
        #endregion


        /// <summary>
        /// StrokeDashArray is copied by reference, so the clone and the source share one
        /// DoubleCollection. IsReadOnly and IsVisible are not copied, so the clone takes false and
        /// true from its field default and constructor.
        /// </summary>
        public override object Clone()
        {
            return new FarViewModel(MessageBoxService, ParameterService, ProjectService, LogService)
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
            // The label key decides the rule. "GraphFar1Lbl" validates against Far and draws a
            // solid line. "GraphFar2Lbl" validates against Far2 and draws the dashed {2, 2}
            // pattern, but only when the current project's current sensor has dual output. Any
            // other case, including Far2 on a single-output sensor, leaves the marker with no rule
            // and an unchanged dash pattern. The rule is registered under the PositionValue
            // property name but checks PositionLabel.
            CleanRules();

            if (isSelected)
            {
                if (Label == "GraphFar1Lbl")
                {
                    AddRule(new ValidationResultRule(PositionValueEventArgs.PropertyName, obj => ParameterService.ValidateParameterValue((int)ParameterId.Far, PositionLabel)));

                    StrokeDashArray = new System.Windows.Media.DoubleCollection(new[] { 1d, 0d });
                }
                else if (Label == "GraphFar2Lbl" && ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
                {
                    AddRule(new ValidationResultRule(PositionValueEventArgs.PropertyName, obj => ParameterService.ValidateParameterValue((int)ParameterId.Far2, PositionLabel)));

                    StrokeDashArray = new System.Windows.Media.DoubleCollection(new[] { 2d, 2d });
                }
            }
        }

        /// <summary>
        /// The increment bounds are zeroed before the base reset runs. Increment itself is left
        /// unchanged.
        /// </summary>
        public override void ResetViewModelValues()
        {
            MaximumIncrement = 0;
            MinimumIncrement = 0;

            base.ResetViewModelValues();
        }
    }

    [System.CLSCompliant(false)]
    public class ForegroundLimitViewModel : VisibleGraphObjectViewModel
    {
        /// <summary>
        /// The marker is fixed on both axes. IsVisible is not set here, so it keeps whatever the
        /// base class gives it.
        /// </summary>
        public ForegroundLimitViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {
            CanMoveX = false;
            CanMoveY = false;

            UpdateLabel();
        }

        public override object Clone()
        {
            // This clone copies IsVisible, as the echo clone does and the deadband clone does not.
            return new ForegroundLimitViewModel(MessageBoxService, ParameterService, ProjectService, LogService)
            {
                Scale = Scale,
                CanMoveX = CanMoveX,
                CanMoveY = CanMoveY,
                PositionLabel = PositionLabel,
                Label = Label,
                XPosition = XPosition,
                YPosition = YPosition,
                IsVisible = IsVisible
            };
        }

        /// <summary>
        /// This works the same way as the deadband marker, but the rule validates PositionLabel
        /// against the ForegroundLimit parameter.
        /// </summary>
        protected override void OnSensorSelectedChange(bool isSelected)
        {
            CleanRules();

            if (isSelected)
            {
                AddRule(new ValidationResultRule(PositionLabelEventArgs.PropertyName,
                                                 obj => ParameterService.ValidateParameterValue((int)ParameterId.ForegroundLimit, PositionLabel)));
                UpdateLabel();
            }
        }

        /// <summary>
        /// When the marker becomes visible, a PositionLabel change is raised again. Bindings and
        /// the rule registered under that property name then re-read the value. Hiding the marker
        /// raises nothing.
        /// </summary>
        protected override void OnVisibilityChanged()
        {
            if (IsVisible)
                NotifyPropertyChanged(PositionLabelEventArgs);
        }

        /// <summary>
        /// The same template substitution as the deadband label, but with the foreground-limit
        /// text. It is called only from the constructor and on selection.
        /// </summary>
        public void UpdateLabel()
        {
            Label = string.Format(Translation.GraphForegroundLimitLbl, PositionLabel);
        }
    }
}
