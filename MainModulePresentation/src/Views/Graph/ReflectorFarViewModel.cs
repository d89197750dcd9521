/*
 * Marker for the far reflector window. It configures the shared limit base so that its X position
 * comes from the FarReflectorWindow parameter, read as a percentage of the associated object's X.
 * Parameter-driven moves happen only while the Far parameter also validates. The class adds the
 * far label text and its own selection behaviour.
 */
using System;
using System.ComponentModel.Composition;
using Cinch;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using MainModulePresentation.Service;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public class ReflectorFarViewModel : ReflectorLimitBaseViewModel
    {
        /// <summary>
        /// The first argument is the percentage parameter that positions the marker. The array
        /// lists the parameters that must also validate before a parameter change moves it.
        /// </summary>
        public ReflectorFarViewModel(IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService)
            : base(ParameterId.FarReflectorWindow,
                new int[] { ParameterId.Far },
                msgBoxService, paramService, projectService, logService)
        {
            // Update label
            UpdateLabel();
        }

        public override object Clone()
        {
            // Unlike RangeViewModel's clone, this one copies IsVisible.
            return new ReflectorFarViewModel(MessageBoxService, ParameterService, ProjectService, LogService)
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

        /// <summary>
        /// This replaces the base override, so selecting the sensor only refreshes the label and
        /// does not recompute the position from the associated object.
        /// </summary>
        protected override void OnSensorSelectedChange(bool isSelected)
        {
            if (isSelected == true)
            {
                UpdateLabel();
            }
        }

        public override void UpdateLabel()
        {
            this.Label = string.Format(Translation.GraphReflectorFarLbl, PositionLabel);
        }
    }
}
