namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    using JaldeMex.XXSoftware.BusinessModel.Dto;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using System;

    /// <summary>
    /// Describes methods and properties used to manage the current project (used to mange Sensor parameter and GUI display).
    /// </summary>
    public interface IProjectService
    {
        /// <summary>
        /// Occurs when the current project change.
        /// </summary>
        event EventHandler<ProjectEventArgs> ProjectChanged;

        /// <summary>
        /// Occurs when the sensor change.
        /// </summary>
        event EventHandler<SensorEventArgs> SensorSelected;

        /// <summary>
        /// Gets the current project.
        /// </summary>
        Project CurrentProject { get; }

        /// <summary>
        /// Gets a value indicating whether [has current sensor].
        /// </summary>
        bool HasCurrentSensor { get; }

        /// <summary>
        /// Selects the sensor by his reference and set <c>CurrentProject</c> by a new Project with notification.
        /// CurrentProject.IsSensorSelected is true.
        /// </summary>
        /// <param name="reference">The reference of the new sensor.</param>
        void SelectSensor(string reference);

        /// <summary>
        /// Loads an empty project.
        /// </summary>
        void CreateNewProject();

        /// <summary>
        /// Saves the current project to a file.
        /// </summary>
        /// <param name="fileName">The filename of the file.</param>
        void SaveProject(string fileName);

        /// <summary>
        /// Opens the project from a file and reload current sensor.
        /// </summary>
        /// <param name="fileName">The filename of the file.</param>
        void OpenProject(string fileName);

        /// <summary>
        /// Returns values used to export file.
        /// </summary>
        /// <returns></returns>
        PrintModel GetPrintModel();

        /// <summary>
        /// Downloads the parameters of the current sensor.
        /// </summary>
        void DownloadCurrentSensorParameter();

        /// <summary>
        /// Uploads the parameters of the current sensor.
        /// </summary>
        void UploadCurrentSensorParameter();

        /// <summary>
        /// Check if current Parameter in the current Sensor is different of remote Parameter in hardware.
        /// </summary>
        /// <returns></returns>
        bool CheckRemoteAndCurrentParameters();

        /// <summary>
        /// Auto detect the sensor available.
        /// </summary>
        void AutoDetectSensor();

        /// <summary>
        /// Verify the communication, if project sensor references match those of the foundsensor
        /// </summary>
        /// <param name="currentReference">the Reference from the hardware, if available</param>
        void CheckCommunicationReady(string currentReference);
    }
}
