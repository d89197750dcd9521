using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Describes method to use in searching process of sensor list.
    /// </summary>
    public interface ISensorSearchService
    {
        /// <summary>
        /// Gets all fullSensor listed by DB.
        /// </summary>
        /// <returns>All sensor list</returns>
        IEnumerable<Sensor> GetAllFullSensor();

        /// <summary>
        /// Gets all sensors listed by DB.
        /// </summary>
        /// <returns>All sensor list</returns>
        IEnumerable<Sensor> GetAllSensors();

        /// <summary>
        /// Gets all sensors that are not filter in the search.
        /// </summary>
        /// <returns>All visible sensors in search</returns>
        IEnumerable<Sensor> GetAllVisibleSensors();

        /// <summary>
        /// Gets all fullSensor parameter of the current sensor.
        /// </summary>
        /// <param name="reference">Sensor reference to use as filter.</param>
        /// <returns>Full sensor found by reference</returns>
        Sensor GetFullSensor(string reference);

        /// <summary>
        /// Searches the sensor by reference.
        /// </summary>
        /// <param name="reference">Sensor reference to use as filter.</param>
        /// <returns>Sensor list found by reference</returns>
        IEnumerable<Sensor> SearchByReference(string reference);

        /// <summary>
        /// Gets the related material list displayable in searching form.
        /// </summary>
        /// <returns>Related material list</returns>
        IEnumerable<Material> GetRelatedMaterial(IEnumerable<Sensor> sensorList = null);

        /// <summary>
        /// Gets the related design list displayable in searching form.
        /// </summary>
        /// <returns>Related design list</returns>
        IEnumerable<Design> GetRelatedDesign(IEnumerable<Sensor> sensorList = null);

        /// <summary>
        /// Gets the related diameter list displayable in searching form.
        /// </summary>
        /// <param name="sensorList">The sensor list.</param>
        /// <returns>Related diameter list</returns>
        IEnumerable<Diameter> GetRelatedDiameter(IEnumerable<Sensor> sensorList = null);

        /// <summary>
        /// Gets the related detection distance list displayable in searching form.
        /// </summary>
        /// <returns>Related detection distance list</returns>
        IEnumerable<SensingDistance> GetRelatedSensingDistance(IEnumerable<Sensor> sensorList = null);

        /// <summary>
        /// Gets the related output signal type list displayable in searching form (Analog, Analog with ...).
        /// </summary>
        /// <returns>Related output type list</returns>
        IEnumerable<OutputType> GetRelatedOutputSignalType(IEnumerable<Sensor> sensorList = null);

        /// <summary>
        /// Gets the related output type list displayable in searching form (simple output type ex: NO,NC,0-5V ...).
        /// </summary>
        /// <returns>Related output type list</returns>
        IEnumerable<OutputTypeSearchCriteria> GetRelatedOutputType(IEnumerable<Sensor> sensorList = null);

        /// <summary>
        /// Gets the related output function list displayable in searching form (NO,NC,Inverse,Direct).
        /// </summary>
        /// <returns>Related output function list</returns>
        IEnumerable<OutputTypeSearchCriteria> GetRelatedOutputFunction(IEnumerable<Sensor> sensorList = null);

        /// <summary>
        /// Gets the related output list displayable in searching form.
        /// </summary>
        /// <returns>Related output list</returns>
        IEnumerable<OutputSignalType> GetRelatedOutputs(IEnumerable<Sensor> sensorList = null);

        /// <summary>
        /// Searches the sensor by criteria.
        /// </summary>
        /// <param name="design">The searching design.</param>
        /// <param name="diameter">The searching diameter.</param>
        /// <param name="sensingDistance">The searching sensing distance.</param>
        /// <param name="material">The searching material.</param>
        /// <param name="outputType">Type of the output searching signal.</param>
        /// <param name="outputCriterias">Type of the output searching signal. Minimun 1, max 2</param>
        /// <returns>Sensor list found by criterias</returns>
        IEnumerable<Sensor> SearchByCriteria(Material material, Diameter diameter,
            SensingDistance sensingDistance, Design design, OutputType? outputType,
                params OutputTypeSearchCriteria[] outputCriterias);
    }
}
