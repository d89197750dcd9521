/*
 * Places a marker along X at a percentage of an associated graph object's X position, where the
 * percentage is stored in one parameter. Two paths move it. ParameterChanged events for that
 * parameter move it when the parameter and every listed validation parameter are valid. Changes to
 * the associated object's X are queued on the UI dispatcher and kept between LeftBound and
 * RightBound; an out-of-range move is rolled back on the associated object. Subclasses supply the
 * label text through UpdateLabel.
 */
using System;
using System.Linq;
using System.ComponentModel.Composition;
using Cinch;
using System.Globalization;
using ALVATRO.ToolPattern.Logging;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System.Windows.Threading;
using MainModulePresentation.Service;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public abstract class ReflectorLimitBaseViewModel : AssociatedGraphObjectViewModel
    {
        private bool ignoreRefresh = false;

        /// <summary>
        /// This is the address of the percentage parameter, matched against the address in each
        /// ParameterChanged event.
        /// </summary>
        private int parameterId;
        /// <summary>
        /// This may be null or empty, in which case OtherParametersValid returns true.
        /// </summary>
        private int[] validationParameters;

        /// <summary>
        /// This is the last associated X that produced an in-bounds position. It starts at 0, so an
        /// out-of-bounds move before any accepted one snaps the associated object to 0.
        /// </summary>
        private double saveAssociatedPosition;

        public ReflectorLimitBaseViewModel(int parameterId, int[] validationParameters, IMessageBoxService msgBoxService, IParameterService paramService, IProjectService projectService, ILogService logService) :
            base(msgBoxService, paramService, projectService, logService)
        {
            paramService.ParameterChanged += new EventHandler<ParameterEventArgs>(OnParamServiceParameterChanged);

            this.parameterId = parameterId;
            this.validationParameters = validationParameters;

            this.CanMoveX = false;
            this.CanMoveY = false;
        }
        private void OnParamServiceParameterChanged(object sender, ParameterEventArgs e)
        {
            // The conditions short-circuit left to right, so the parameter is read only after its
            // address matches and ParameterExists confirms it.
            if ((e.Parameter.Address == parameterId) &&
                (ignoreRefresh == false) &&
                (ParameterService.ParameterExists(parameterId) == true) &&
                (ParameterService.ValidateParameterValue(parameterId, ParameterService.ReadParameter(parameterId)).IsValid == true) &&
                (OtherParametersValid() == true))
            {
                    // Example: a parameter value of "50" with the associated object at X 200 gives
                    // XPosition 100.
                    XPosition = GetNewXPosition();

                    UpdateLabel();

            }
        }

        private bool OtherParametersValid()
        {
            bool isValid = true;

            // The method returns true for a null or empty list, and stops at the first parameter
            // that fails validation.
            if ((validationParameters != null) && (validationParameters.Any() == true))
            {
                foreach (int parameter in validationParameters)
                {
                    isValid = ParameterService.ValidateParameterValue(parameter, ParameterService.ReadParameter(parameter)).IsValid;

                    if (isValid == false)
                    {
                        break;
                    }
                }
            }

            return isValid;
        }

        protected override void OnAssociatedObjectXPositionChanged()
        {
            // The work is queued asynchronously at Normal priority, so the move happens after the
            // caller returns. Exceptions inside it are logged and passed to TreatException instead
            // of propagating.
            MainModulePresentation.Helper.UIDispatcherHelper.InvokeAsync(() =>
            {
                try
                {
                    if (ParameterService.ParameterExists(parameterId) == true)
                    {
                        if ((AssociatedObject != null) && (this.IsVisible == true))
                        {
                            // Both the position and the bounds are rounded to two decimals before
                            // comparing. For example, 100.004 against a right bound of 100.001
                            // compares as 100.00 to 100.00 and is accepted.
                            double newPosition = Math.Round(GetNewXPosition(), 2);
                            var leftBnd = Math.Round(this.LeftBound.XPosition, 2);
                            var rightBnd = Math.Round(this.RightBound.XPosition, 2);
                            if (newPosition >= leftBnd & newPosition <= rightBnd)
                            {
                                XPosition = newPosition;
                                saveAssociatedPosition = AssociatedObject.XPosition;
                            }
                            else
                            {
                                // When the position is out of range, the associated object is
                                // moved back to its last accepted X instead of this marker moving.
                                AssociatedObject.XPosition = saveAssociatedPosition;
                                
                            }
                            UpdateLabel();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(2, "OnAssociatedObjectXPositionChanged", null, ex);
                    TreatException(ex);
                }
            }, DispatcherPriority.Normal);
        }

        private double GetNewXPosition()
        {
            if (ParameterService.ParameterExists(parameterId) == true)
            {
                // The parse uses the invariant culture, and non-numeric text throws
                // FormatException.
                return (double.Parse(ParameterService.ReadParameter(parameterId), NumberStyles.Number, CultureInfo.InvariantCulture) * AssociatedObject.XPosition) / 100;
            }
            else
            {
                return 0;
            }
        }

        private void UpdateParameter(double value)
        {
            // This is the inverse of GetNewXPosition: X 100 with the associated object at 200
            // gives "50", and Truncate turns 33.9 into "33". A zero associated X gives infinity or
            // NaN instead of throwing, which the next check replaces with "0".
            var valueToWrite =  (Math.Truncate(value * 100 / AssociatedObject.XPosition)).ToString();
            if (this.AssociatedObject.XPosition == 0)
                valueToWrite = "0";
            // A value that fails validation is dropped without notice.
            if (ParameterService.ValidateParameterValue(parameterId, valueToWrite).IsValid == true)
            {
                ParameterService.WriteParameter(parameterId, valueToWrite);
            }
        }

        protected override void OnSensorSelectedChange(bool isSelected)
        {
            if (isSelected == true)
            {
                // The repositioning is queued, so the UpdateLabel call below runs before it; the
                // queued work also updates the label afterwards.
                OnAssociatedObjectXPositionChanged();
                UpdateLabel();
            }
        }

        protected override void OnVisibilityChanged()
        {
            if (this.IsVisible == true)
            {
                // Only becoming visible triggers a recompute, because the queued work skips hidden
                // markers.
                OnAssociatedObjectXPositionChanged();
            }
        }

        /// <summary>
        /// The default does nothing; subclasses override it to format Label.
        /// </summary>
        public virtual void UpdateLabel() { }
    }
}
