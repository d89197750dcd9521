/*
 * Defines view models for markers on a graph: a movable target whose position label is checked
 * against neighbouring bounds while its sensor is selected, an abstract base that adds a
 * visibility flag with a change hook, and an event argument that carries an X position. The target
 * and the base both raise IsVisible notifications through cached PropertyChangedEventArgs, and
 * they do so only when the value actually changes.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common;
using JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.Views.Graph
{
    [System.CLSCompliant(false)]
    public class TargetViewModel : GraphObjectViewModel
    {
        #region Data
        private bool isVisible;
        /// <summary>
        /// The args object is built once per type from the property expression, so every
        /// notification reuses it.
        /// </summary>
        private static readonly PropertyChangedEventArgs isVisibleEventArgs =
            ObservableHelper.CreateArgs<TargetViewModel>(x => x.IsVisible);

        #endregion

        #region Constructor

        /// <summary>
        /// Null is passed for the parameter and project services, so the target gets only the
        /// message box and log services. It starts movable on both axes, labelled, with position
        /// label "0", and visible.
        /// </summary>
        [System.ComponentModel.Composition.ImportingConstructor]
        public TargetViewModel(IMessageBoxService msgBoxService, ILogService logService)
            : base(msgBoxService, null, null, logService)
        {
            CanMoveY = true;
            CanMoveX = true;
            Label = "GraphTargetLbl";
            PositionLabel = "0";
            this.IsVisible = true;
        }
        #endregion

        #region Clone
        public override object Clone()
        {
            // The copy takes its services, movement flags, labels, scale and position from this
            // instance. IsVisible is not copied, so the copy is visible through its constructor
            // whatever this instance's flag is.
            return new TargetViewModel(MessageBoxService, LogService) { CanMoveX = CanMoveX, CanMoveY = CanMoveY, Label = Label, PositionLabel = PositionLabel, Scale = Scale, XPosition = XPosition, YPosition = YPosition };
        }
        #endregion

        #region Properties

        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }
            set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    NotifyPropertyChanged(isVisibleEventArgs);
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes 1 and then the saved value, so XPosition goes through its setter twice. The final
        /// write is a change from 1 unless the position was already 1, and the point ends where it
        /// started.
        /// </summary>
        public void RefreshPosition()
        {
            var XPositionTemp = XPosition;
            XPosition = 1;
            XPosition = XPositionTemp;
        }
        #endregion

        #region override OnSensorSelectedChange
        /// <summary>
        /// The rules are rebuilt on every selection change. CleanRules drops the previous pair, and
        /// the pair is added back only when the sensor is selected, so a deselected target has no
        /// position-label rules.
        /// </summary>
        protected override void OnSensorSelectedChange(bool isSelected)
        {
            RefreshPosition();

            CleanRules();
            if (isSelected)
            {
                // Each rule's message and test are lambdas that read RightBound and LeftBound when
                // validation runs, not when the rule is added. A null bound makes the rule pass
                // with an empty message. For example, with RightBound at 10 and PositionValue 12,
                // this rule fails with the greater-than-max message for 10.
                AddRule(new DynamicDescriptionRule(PositionLabelEventArgs.PropertyName, () =>
                    RightBound == null ? string.Empty : string.Format(Translation.BusinessErrorValidationMessageGreaterThanMax, RightBound.PositionValue),
                    x => RightBound != null && PositionValue > RightBound.PositionValue));
                AddRule(new DynamicDescriptionRule(PositionLabelEventArgs.PropertyName, () =>
                    LeftBound == null ? string.Empty : string.Format(Translation.BusinessErrorValidationMessageLowerThanMin, LeftBound.PositionValue),
                    x => LeftBound != null && PositionValue < LeftBound.PositionValue));
            }
        }
        #endregion
    }


    #region VisibleGraphObjectViewModel
    [System.CLSCompliant(false)]
    public abstract class VisibleGraphObjectViewModel : GraphObjectViewModel
    {
        #region Fields

        private bool isVisible;
        #endregion

        #region Constructor
        protected VisibleGraphObjectViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {

        }
        #endregion

        #region Properties

        /// <summary>
        /// Virtual so that derived graph objects can extend the setter. The notification and
        /// OnVisibilityChanged run only on a real change, with the notification first.
        /// </summary>
        public virtual bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    NotifyPropertyChanged(isVisibleEventArgs);
                    OnVisibilityChanged();
                }
            }
        }
        #endregion

        #region Methods

        #region OnVisibilityChanged
        /// <summary>
        /// Empty hook, called after IsVisible changes and its notification has been raised.
        /// Override it to react to visibility.
        /// </summary>
        protected virtual void OnVisibilityChanged()
        {
        }
        #endregion

        #endregion
        private static readonly PropertyChangedEventArgs isVisibleEventArgs =
            ObservableHelper.CreateArgs<VisibleGraphObjectViewModel>(x => x.IsVisible);
    }
    #endregion    
    /// <summary>
    /// Carries an X position that is fixed at construction, because the setter is private.
    /// </summary>
    public class XPositionChangedEventArg : EventArgs
    {
        #region Properties
        public double XPosition { get; private set; }
        #endregion

        #region Constructor
        public XPositionChangedEventArg(double xPosition)
        {
            this.XPosition = xPosition;
        }
        #endregion
    }
}
