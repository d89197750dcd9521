/*
 * Represents a fixed background-limit marker on the graph: it cannot be moved on either axis, and
 * its Label is built from PositionLabel through a translated format string. When the sensor is
 * selected, any existing rules are cleared and a validation rule is installed that checks
 * PositionLabel against the BackgroundLimit parameter. On deselection the rules are only cleared.
 */
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using System;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public class BackgroundLimitViewModel : VisibleGraphObjectViewModel
    {
        #region Constructor

        public BackgroundLimitViewModel(
            IMessageBoxService msgBoxService, 
            IParameterService paramService, 
            IProjectService projectService,
            ILogService logService)
            : base(msgBoxService, paramService, projectService, logService)
        {
            // Both axes are locked, so the marker keeps the position it is given.
            this.CanMoveX = false;
            this.CanMoveY = false;
            // Builds the initial label from whatever PositionLabel holds at construction.
            UpdateLabel();
        }
        #endregion

        #region Methods

        public override object Clone()
        {
            // The object initializer runs after the constructor's UpdateLabel, so the copied Label
            // overwrites the freshly formatted one, and the clone shows exactly the source's text.
            return new BackgroundLimitViewModel(this.MessageBoxService, this.ParameterService, this.ProjectService, LogService)
            {
                Scale = this.Scale,
                CanMoveX = this.CanMoveX,
                CanMoveY = this.CanMoveY,
                PositionLabel = this.PositionLabel,
                Label = this.Label,
                XPosition = this.XPosition,
                YPosition = this.YPosition,
                IsVisible = this.IsVisible
            };
        }

        protected override void OnSensorSelectedChange(bool isSelected)
        {
            // Clearing first means repeated selections never stack duplicate rules, and
            // deselection leaves no validation at all.
            this.CleanRules();
            if (isSelected)
            {
                // The rule is keyed to the PositionLabel property name, so validation errors
                // surface on that field, with ParameterService deciding validity.
                this.AddRule(new ValidationResultRule(GraphObjectViewModel.PositionLabelEventArgs.PropertyName, obj => ParameterService.ValidateParameterValue(ParameterId.BackgroundLimit, PositionLabel))); 
                UpdateLabel();
            } 
        }

        public void UpdateLabel()
        { 
            // Label does not follow PositionLabel on its own; it changes only when this method
            // runs, which this class does in the constructor and on selection.
            Label = string.Format(Translation.GraphBackgroundLimitLbl, PositionLabel);
        }
        #endregion
    }
}
