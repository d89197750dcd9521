/*
 * A Near marker variant labelled as threshold 1 that starts hidden and counts as valid while
 * hidden, so its validation rules only matter once it is shown.
 */
using System;
using System.Windows.Controls;
using MainModulePresentation.Service;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System.ComponentModel.Composition;
using Cinch;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public class ProximityThresholdViewModel : NearViewModel
    {
        public ProximityThresholdViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {
            Label = "GraphThreshold1Lbl";
            IsVisible = false;
        }

        /// <summary>
        /// When IsVisible is false this returns true without consulting the base rules.
        /// </summary>
        public override bool IsValid
        {
            get { return !IsVisible || base.IsValid; }
        }

        public override object Clone()
        {
            // Unlike NearViewModel.Clone, this copies IsVisible but not the increment values or
            // StrokeDashArray, which take the constructor defaults.
            return new ProximityThresholdViewModel(MessageBoxService, ParameterService, ProjectService, LogService)
            {
                CanMoveX = CanMoveX,
                CanMoveY = CanMoveY,
                Scale = Scale,
                Label = Label,
                PositionLabel = PositionLabel,
                XPosition = XPosition,
                YPosition = YPosition,
                IsVisible = IsVisible
            };
        }
    }
}
