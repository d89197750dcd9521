using JaldeMex.XXSoftware.BusinessModel.Entity;
using System;
using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Public constants for mode of communication service.
    /// </summary>
    public static class CommunicationExportContract
    {
        /// <summary>
        /// Mock mode.
        /// </summary>
        public const string Mock = "MOCK";

        /// <summary>
        /// Real mode.
        /// </summary>
        public const string Box = "BOX";
    }

    /// <summary>
    /// Interface described methods and properties for communication service, use for hardware communication.
    /// </summary>
    public interface ICommunicationService
    {
        /// <summary>
        /// Occurs when data is received.
        /// </summary>
        event EventHandler MeasureDataAvailable;

        /// <summary>
        /// Occurs when connection status change.
        /// </summary>
        event EventHandler<CommunicationStateArgs> StateChanged;

        /// <summary>
        /// Occurs when action is terminated.
        /// </summary>
        event EventHandler<ActionTerminatedEventArgs> ActionTerminated;

        /// <summary>
        /// Occurs when error is encountered while measurement.
        /// </summary>
        event EventHandler<ExceptionEventArgs> MeasureError;

        /// <summary>
        /// Gets the current state.
        /// </summary>
        CommunicationState CurrentState { get; }

        /// <summary>
        /// Gets or sets the selected COM port.
        /// </summary>
        string COMPort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [analyzer in progress].
        /// </summary>
        bool AnalyzerInProgress { get; set; }

        /// <summary>
        /// Connects this instance.
        /// </summary>
        void Connect();

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Returns true if the reference saved in communication service is defined, false otherwise.
        /// </summary>
        /// <returns><c>true</c> if the reference saved in communication service is defined, <c>false</c> otherwise</returns>
        bool IsConnected();

        /// <summary>
        /// Reads current detection mode from communication service.
        /// </summary>
        void SensorDetectionMode();

        /// <summary>
        /// Reads the reference sensor.
        /// </summary>
        /// <returns>Reference of sensor</returns>
        string GetReferenceSensor();

        /// <summary>
        /// Updates the reference name.
        /// </summary>
        /// <param name="aNewName">A new name.</param>
        void UpdateReferenceName(string aNewName);

        /// <summary>
        /// Uploads the parameter.
        /// </summary>
        /// <param name="parameterList">The parameter list.</param>
        void UploadParameter(IEnumerable<Parameter> parameterList);

        /// <summary>
        /// Downloads the parameter.
        /// </summary>
        /// <param name="parameterList">The parameterList.</param>
        void DownloadParameter(IEnumerable<Parameter> parameterList);

        /// <summary>
        /// Starts the measuring.
        /// </summary>
        void StartMeasuring(IProjectService projectService, IParameterService parameterService);

        /// <summary>
        /// Gets the last measure.
        /// </summary>
        IEnumerable<MeasureData> GetLastMeasure();

        /// <summary>
        /// Stops the measuring.
        /// </summary>
        void StopMeasuring();
    }
}
