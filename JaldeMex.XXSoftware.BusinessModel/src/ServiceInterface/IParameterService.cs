using System;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Describes methods of service used to manage Parameter.
    /// </summary>
    public interface IParameterService
    {
        /// <summary>
        /// Occurs when a parameter is edited
        /// </summary>
        event EventHandler<ParameterEventArgs> ParameterChanged;

        /// <summary>
        /// Check if parameter exists.
        /// </summary>
        /// <param name="guiId">Identifier of the parameter to search.</param>
        /// <returns></returns>
        bool ParameterExists(int guiId);

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="guiId">The unique identifier.</param>
        /// <returns></returns>
        Parameter GetParameter(int guiId);

        /// <summary>
        /// Writes the specified parameter.
        /// </summary>
        /// <param name="guiId">The unique identifier.</param>
        /// <param name="value">The value.</param>
        void WriteParameter(int guiId, string value);

        /// <summary>
        /// Reads the parameter.
        /// </summary>
        /// <param name="guiId">The unique identifier.</param>
        /// <returns></returns>
        string ReadParameter(int guiId);

        /// <summary>
        /// Reads the parameter's minimum value (from DB).
        /// </summary>
        /// <param name="guiId">The gui identifier.</param>
        /// <returns>Property <c>MinValue</c> from DB.</returns>
        string ReadParameterMinValue(int guiId);

        /// <summary>
        /// Reads the parameter's default value (from DB).
        /// </summary>
        /// <param name="guiId">The gui identifier.</param>
        /// <returns>Property <c>DefaultValue</c> from DB</returns>
        string ReadParameterDefaultValue(int guiId);

        /// <summary>
        /// Reads the parameter's maximum value (from DB).
        /// </summary>
        /// <param name="guiId">The gui identifier.</param>
        /// <returns>Property <c>MaxValue</c> from DB</returns>
        string ReadParameterMaxValue(int guiId);

        /// <summary>
        /// Reads from the DB the parameter's value corresponding to the indicated sensor and parameter GUI id.
        /// </summary>
        /// <param name="sensorReference">The sensor reference.</param>
        /// <param name="guiId">The parameter's GUI id</param>
        /// <returns>The parameter's value for indicated sensor reference and GUI id</returns>
        string ReadParameterFromDB(string sensorReference, int guiId);
        
        /// <summary>
        /// Obtains the current sensor mode.
        /// </summary>
        /// <returns>Current sensor mode</returns>
        SensorDetectionMode GetCurrentSensorMode();

        /// <summary>
        /// Obtains the current sensor mode.
        /// </summary>
        /// <returns>Current sensor mode</returns>
        SensorDetectionMode2 GetCurrentSensorMode2();

        /// <summary>
        /// Validates the parameter value.
        /// </summary>
        /// <param name="guiId">The unique identifier.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        ValidationResult ValidateParameterValue(int guiId, string value);

        /// <summary>
        /// Applies the minimum value.
        /// </summary>
        /// <param name="guiId">The unique identifier.</param>
        void ApplyMinValue(int guiId);

        /// <summary>
        /// Applies the maximum value.
        /// </summary>
        /// <param name="guiId">The unique identifier.</param>
        void ApplyMaxValue(int guiId);

        /// <summary>
        /// Applies the default value.
        /// </summary>
        void ApplyDefaultValue(int guiId);

        /// <summary>
        /// Converts the distance from mm/inch to TOF unit expected by sensor.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        string ConvertToTimeOfFlight(string value);

        /// <summary>
        /// Convert value from TimeOfFlight to mm or Inch, depend to parameter.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        string ConvertFromTimeOfFlight(string value);

        /// <summary>
        /// Returns true if the parameter has a default value, false otherwise.
        /// </summary>
        /// <param name="parameterId"> GUI id of the parameter concerned.</param>
        /// <returns></returns>
        bool ParameterHasDefaultValue(int parameterId);

        /// <summary>
        /// Gets the unit of the parameter.
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns></returns>
        string GetParameterUnit(Parameter param);

        /// <summary>
        /// Applies all default values on all parameters (by specifie sensor)
        /// </summary>
        void ApplyAllDefaultParameters();

        /// <summary>
        /// Applies an undo state;
        /// </summary>
        /// <param name="state"></param>
        void ApplyUndoState(UndoSaveState state);

        /// <summary>
        /// Gets a the description and unit of a parameter, with the given value
        /// </summary>
        /// <param name="unit">The unit of the parameter</param>
        /// <param name="value">The value to use</param>
        /// <returns>The string that contains the value, with the unit, and the description</returns>
        string GetParameterDescriptionUnitValue(string unit, string value);
    }
}
