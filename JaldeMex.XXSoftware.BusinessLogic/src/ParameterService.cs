using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using JaldeMex.XXSoftware.BusinessModel.DataAccess;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using ALVATRO.ToolPattern.Parameters;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Parameter service: reads and writes the parameters of the current project's sensor by address (GUI id).
    /// Values are kept in the sensor's <see cref="Parameter.Value"/> as the sensor holds them (a null value reads as
    /// the default); distances are times of flight, shown in the user's distance unit.
    /// </summary>
    /// <seealso cref="IParameterService" />
    [Export(typeof(IParameterService))]
    public class ParameterService : IParameterService
    {
        #region private properties
        /// <summary>Millimetres in one inch.</summary>
        private const double MillimetersPerInch = 25.4;

        /// <summary>Far limit of each near limit (output 1 and output 2): they must stay a minimum window apart.</summary>
        private static readonly Dictionary<int, int> farLimitOfNearLimit = new Dictionary<int, int> { { ParameterId.Near, ParameterId.Far }, { ParameterId.Near2, ParameterId.Far2 } };

        private IProjectService ProjectService { get; set; }

        private IUserSettingService UserSettingService { get; set; }

        /// <summary>Records the old values for undo; null when nothing is to be recorded.</summary>
        private IUndoManager UndoManager { get; set; }

        private IUnitOfWork UnitOfWork { get; set; }

        private Sensor CurrentSensor
        {
            get { return ProjectService.HasCurrentSensor ? ProjectService.CurrentProject.CurrentSensor : null; }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterService"/> class.
        /// </summary>
        /// <param name="projectService">The project service (current project and sensor).</param>
        /// <param name="userSettingService">The user setting service (distance unit).</param>
        /// <param name="undoManager">The undo manager, or null.</param>
        /// <param name="unitOfWork">The unit of work (catalogue).</param>
        /// <param name="TSFparametersService">The ALVATRO parameters service; the distance unit is read from it through the user setting service.</param>
        [ImportingConstructor]
        public ParameterService(IProjectService projectService, IUserSettingService userSettingService, IUndoManager undoManager, IUnitOfWork unitOfWork, IParametersService TSFparametersService)
        {
            ProjectService = projectService;
            UserSettingService = userSettingService;
            UndoManager = undoManager;
            UnitOfWork = unitOfWork;
            // The history belongs to the project and sensor it was made on: a new, opened, (re)selected or
            // downloaded one starts without it.
            if (undoManager != null)
            {
                projectService.ProjectChanged += (sender, e) => undoManager.Reset();
                projectService.SensorSelected += (sender, e) => undoManager.Reset();
            }
        }
        #endregion

        #region IParameterService members
        public event EventHandler<ParameterEventArgs> ParameterChanged;

        public bool ParameterExists(int guiId)
        {
            return CurrentSensor != null && CurrentSensor.Parameter.Any(x => x.Address == guiId);
        }

        public Parameter GetParameter(int guiId)
        {
            return FindParameter(CurrentSensor, guiId);
        }

        public void WriteParameter(int guiId, string value)
        {
            Parameter parameter = GetParameter(guiId);
            Write(parameter, GetValueToWriteParameter(value, parameter, CurrentSensor.Reference), true);
        }

        public string ReadParameter(int guiId)
        {
            Parameter parameter = GetParameter(guiId);
            return ToDisplayValue(parameter.Value ?? parameter.DefaultValue?.ToString(), parameter, CurrentSensor);
        }

        public string ReadParameterMinValue(int guiId)
        {
            Parameter parameter = GetParameter(guiId);
            return ToDisplayValue(parameter.MinValue?.ToString(), parameter, CurrentSensor);
        }

        public string ReadParameterDefaultValue(int guiId)
        {
            Parameter parameter = GetParameter(guiId);
            return ToDisplayValue(parameter.DefaultValue?.ToString(), parameter, CurrentSensor);
        }

        public string ReadParameterMaxValue(int guiId)
        {
            Parameter parameter = GetParameter(guiId);
            return ToDisplayValue(parameter.MaxValue?.ToString(), parameter, CurrentSensor);
        }

        public string ReadParameterFromDB(string sensorReference, int guiId)
        {
            Sensor sensor = GetSensorFromDB(sensorReference);
            Parameter parameter = FindParameter(sensor, guiId);
            return ToDisplayValue(parameter.Value ?? parameter.DefaultValue?.ToString(), parameter, sensor);
        }

        public SensorDetectionMode GetCurrentSensorMode()
        {
            return (SensorDetectionMode)int.Parse(ReadParameter(ParameterId.SensorMode), CultureInfo.InvariantCulture);
        }

        public SensorDetectionMode2 GetCurrentSensorMode2()
        {
            return (SensorDetectionMode2)int.Parse(ReadParameter(ParameterId.SensorMode2), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Checks a value given in display units against the parameter's minimum and maximum, narrowed by the
        /// sensor's rule that a near limit stays at least the minimum window (93) below its far limit.
        /// A value that is not a number breaks both bounds.
        /// </summary>
        public ValidationResult ValidateParameterValue(int guiId, string value)
        {
            Parameter parameter = GetParameter(guiId);
            double? min = parameter.MinValue;
            double? max = parameter.MaxValue;
            if (ParameterExists(ParameterId.MinimumWindow))
            {
                double window = RawNumber(GetParameter(ParameterId.MinimumWindow));
                int other;
                if (farLimitOfNearLimit.TryGetValue(guiId, out other) && ParameterExists(other))
                {
                    max = Math.Min(max ?? double.MaxValue, RawNumber(GetParameter(other)) - window);
                }

                other = farLimitOfNearLimit.FirstOrDefault(x => x.Value == guiId).Key;
                if (other != 0 && ParameterExists(other))
                {
                    min = Math.Max(min ?? double.MinValue, RawNumber(GetParameter(other)) + window);
                }
            }

            // Compared in display units, with the bounds rounded as they are shown, so that a value read from a bound
            // is never refused.
            double number;
            bool isNumber = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            string minText = min.HasValue ? ToDisplayValue(min.Value.ToString(CultureInfo.InvariantCulture), parameter, CurrentSensor) : null;
            string maxText = max.HasValue ? ToDisplayValue(max.Value.ToString(CultureInfo.InvariantCulture), parameter, CurrentSensor) : null;
            List<string> errors = new List<string>();
            if (minText != null && (!isNumber || number < double.Parse(minText, CultureInfo.InvariantCulture)))
            {
                errors.Add(string.Format(Translation.BusinessErrorValidationMessageLowerThanMin, minText));
            }

            if (maxText != null && (!isNumber || number > double.Parse(maxText, CultureInfo.InvariantCulture)))
            {
                errors.Add(string.Format(Translation.BusinessErrorValidationMessageGreaterThanMax, maxText));
            }

            return new ValidationResult(errors.Count == 0, errors);
        }

        public void ApplyMinValue(int guiId)
        {
            Parameter parameter = GetParameter(guiId);
            Write(parameter, parameter.MinValue?.ToString(), true);
        }

        public void ApplyMaxValue(int guiId)
        {
            Parameter parameter = GetParameter(guiId);
            Write(parameter, parameter.MaxValue?.ToString(), true);
        }

        public void ApplyDefaultValue(int guiId)
        {
            Parameter parameter = GetParameter(guiId);
            Write(parameter, parameter.DefaultValue?.ToString(), true);
        }

        public string ConvertToTimeOfFlight(string value)
        {
            return ToTimeOfFlight(value, CurrentSensor);
        }

        public string ConvertFromTimeOfFlight(string value)
        {
            return FromTimeOfFlight(value, CurrentSensor);
        }

        /// <summary>
        /// Returns true when the parameter holds its default value.
        /// </summary>
        public bool ParameterHasDefaultValue(int parameterId)
        {
            return ReadParameter(parameterId) == ReadParameterDefaultValue(parameterId);
        }

        public string GetParameterUnit(Parameter param)
        {
            return GetUnitLabel(param.Unit);
        }

        /// <summary>
        /// Applies the default value to every writable parameter of the current sensor that has one.
        /// </summary>
        public void ApplyAllDefaultParameters()
        {
            foreach (Parameter parameter in CurrentSensor.Parameter.Where(x => !x.ReadOnly && x.DefaultValue.HasValue))
            {
                Write(parameter, parameter.DefaultValue.ToString(), true);
            }
        }

        /// <summary>
        /// Puts back the value saved in an undo state, without recording it again; the state then holds the value
        /// it took away, so applying it again (redo after undo, undo after redo) brings that one back.
        /// </summary>
        public void ApplyUndoState(UndoSaveState state)
        {
            Parameter parameter = GetParameter(state.ParameterId);
            string replaced = parameter.Value;
            Write(parameter, state.Value, false);
            state.Value = replaced;
        }

        /// <summary>
        /// Time units (unit name of <see cref="ParameterUnit"/>) give the value in seconds, e.g. "1500" ms gives "1.5 s";
        /// the other units give the value followed by the unit's label.
        /// </summary>
        public string GetParameterDescriptionUnitValue(string unit, string value)
        {
            ParameterUnit parameterUnit = (ParameterUnit)Enum.Parse(typeof(ParameterUnit), unit);
            double secondsPerUnit;
            switch (parameterUnit)
            {
                case ParameterUnit.Ms:
                    secondsPerUnit = 0.001;
                    break;
                case ParameterUnit.TenthOfSecond:
                    secondsPerUnit = 0.1;
                    break;
                case ParameterUnit.MicroSecondAsMs:
                case ParameterUnit.MicroSecond:
                    secondsPerUnit = 0.000001;
                    break;
                default:
                    return (value + " " + GetUnitLabel(parameterUnit)).Trim();
            }

            return (double.Parse(value, CultureInfo.InvariantCulture) * secondsPerUnit).ToString("0.######", CultureInfo.InvariantCulture) + " s";
        }
        #endregion

        /// <summary>
        /// Converts a value given in display units to the value the sensor holds (distances to time of flight, with the
        /// time-of-flight coefficient of the sensor of that reference).
        /// </summary>
        /// <param name="value">The value in display units.</param>
        /// <param name="param">The parameter the value is for.</param>
        /// <param name="sensorReference">The reference of the sensor the parameter belongs to.</param>
        /// <returns>The value to store in the parameter.</returns>
        public string GetValueToWriteParameter(string value, Parameter param, string sensorReference)
        {
            if (value == null || param.Unit != ParameterUnit.TimeOfFlight)
            {
                return value;
            }

            Sensor sensor = CurrentSensor != null && CurrentSensor.Reference == sensorReference ? CurrentSensor : GetSensorFromDB(sensorReference);
            return ToTimeOfFlight(value, sensor);
        }

        #region private methods
        private static Parameter FindParameter(Sensor sensor, int guiId)
        {
            if (sensor == null)
            {
                throw new BusinessLogicException(Translation.BusinessExceptionNoSelectSensor);
            }

            Parameter parameter = sensor.Parameter.FirstOrDefault(x => x.Address == guiId);
            if (parameter == null)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionNoParameterFound, guiId));
            }

            return parameter;
        }

        private Sensor GetSensorFromDB(string reference)
        {
            UnitOfWork.SensorRepository.EnableTracking = false;
            Sensor sensor = UnitOfWork.SensorRepository.GetByID(reference);
            UnitOfWork.SensorRepository.EnableTracking = true;
            if (sensor == null)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionSensorNotFound, reference));
            }

            return sensor;
        }

        /// <summary>
        /// Stores a value as the sensor holds it: records the old one for undo, marks the project modified and tells
        /// the listeners. Storing the value the parameter already reads (its default while none is stored) does nothing.
        /// </summary>
        private void Write(Parameter parameter, string value, bool recordUndo)
        {
            if (parameter.Value == value || (parameter.Value == null && parameter.DefaultValue?.ToString() == value))
            {
                return;
            }

            if (recordUndo && UndoManager != null)
            {
                UndoManager.RecordChange(parameter, parameter.Value, ReadParameter(parameter.Address));
            }

            parameter.Value = value;
            ProjectService.CurrentProject.HasModification = true;
            ParameterChanged?.Invoke(this, new ParameterEventArgs(parameter));
        }

        private static double RawNumber(Parameter parameter)
        {
            return double.Parse(parameter.Value ?? parameter.DefaultValue.ToString(), CultureInfo.InvariantCulture);
        }

        private string ToDisplayValue(string value, Parameter parameter, Sensor sensor)
        {
            return value == null || parameter.Unit != ParameterUnit.TimeOfFlight ? value : FromTimeOfFlight(value, sensor);
        }

        /// <summary>
        /// Times of flight per metre: parameter 999 of the sensor.
        /// </summary>
        private static double TimeOfFlightPerMeter(Sensor sensor)
        {
            return RawNumber(FindParameter(sensor, ParameterId.TimeOfFlightCoefficient));
        }

        /// <summary>
        /// Time of flight to distance: whole millimetres, or inches to two decimals.
        /// </summary>
        private string FromTimeOfFlight(string value, Sensor sensor)
        {
            double millimeters = double.Parse(value, CultureInfo.InvariantCulture) * 1000 / TimeOfFlightPerMeter(sensor);
            return UserSettingService.DistanceUnitALVATRO == UserDistanceUnit.Inch
                ? Math.Round(millimeters / MillimetersPerInch, 2).ToString(CultureInfo.InvariantCulture)
                : Math.Round(millimeters).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Distance in the user's unit to a whole time of flight.
        /// </summary>
        private string ToTimeOfFlight(string value, Sensor sensor)
        {
            double millimeters = double.Parse(value, CultureInfo.InvariantCulture);
            if (UserSettingService.DistanceUnitALVATRO == UserDistanceUnit.Inch)
            {
                millimeters *= MillimetersPerInch;
            }

            return Math.Round(millimeters * TimeOfFlightPerMeter(sensor) / 1000).ToString(CultureInfo.InvariantCulture);
        }

        private string GetUnitLabel(ParameterUnit unit)
        {
            switch (unit)
            {
                case ParameterUnit.TimeOfFlight:
                    return UserSettingService.GetCurrentDistanceUnitLabel();
                case ParameterUnit.Ms:
                    return "ms";
                case ParameterUnit.TenthOfSecond:
                    return "1/10 s";
                case ParameterUnit.MicroSecondAsMs:
                case ParameterUnit.MicroSecond:
                    return "µs";
                case ParameterUnit.Percent:
                    return "%";
                case ParameterUnit.KHz:
                    return "kHz";
                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}
