/*
 * Shows the range value as a graph marker that cannot be dragged and is visible from construction,
 * with a label built from its position text. When the sensor is selected, it rebuilds its
 * validation so that PositionLabel is checked against the Range parameter, then refreshes the
 * label.
 */
using System;
using System.ComponentModel.Composition;
using Cinch;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public class RangeViewModel : VisibleGraphObjectViewModel
    {
        [ImportingConstructor]
        public RangeViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService) :
            base(msgBoxService, paramService, projectService, logService)
        {
            // Both axes are locked, so the range marker is placed only by code and never by
            // dragging.
            this.CanMoveY = false;
            this.CanMoveX = false;
            this.IsVisible = true;

            UpdateLabel();
        }

        public override object Clone()
        {
            // IsVisible is not copied, but the constructor of the new instance sets it to true.
            return new RangeViewModel(MessageBoxService, ParameterService, ProjectService, LogService)
            {
                Scale = this.Scale,
                CanMoveX = this.CanMoveX,
                CanMoveY = this.CanMoveY,
                PositionLabel = this.PositionLabel,
                Label = this.Label,
                XPosition = this.XPosition,
                YPosition = this.YPosition
            };
        }

        protected override void OnSensorSelectedChange(bool isSelected)
        {
            // Rules are cleared on every selection change, so a deselected marker has no
            // validation and a reselected one gets exactly one rule rather than a growing list.
            CleanRules();

            if (isSelected == true)
            {
                // The rule is keyed on the PositionLabel property name, so it reports errors on
                // that property using the Range parameter's own validation.
                AddRule(new ValidationResultRule(GraphObjectViewModel.PositionLabelEventArgs.PropertyName, obj => ParameterService.ValidateParameterValue(ParameterId.Range, PositionLabel)));
                UpdateLabel();
            }
        }

        public void UpdateLabel()
        {
            Label = string.Format(Translation.GraphRangeViewLbl, PositionLabel);
        }
    }
}
