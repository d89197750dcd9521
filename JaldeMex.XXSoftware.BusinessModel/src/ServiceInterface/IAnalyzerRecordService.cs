using JaldeMex.XXSoftware.BusinessModel.Entity;
using System;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Describes methods and properties used to record measure data into a file.
    /// </summary>
    public interface IAnalyzerRecordService
    {
        /// <summary>
        /// Occurs when the record limit is reached.
        /// </summary>
        event EventHandler<LimitReachEventArgs> LimitReached;

        /// <summary>
        /// Occurs when saving the record fails.
        /// </summary>
        event EventHandler<SavedFailedEventArgs> SaveFailed;

        /// <summary>
        /// Gets the current record file.
        /// </summary>
        string CurrentFile { get; }

        /// <summary>
        /// Gets or sets the last path chosen in the file dialog.
        /// </summary>
        string LastPathDialogFile { get; set; }

        /// <summary>
        /// Gets or sets the timestamp threshold.
        /// </summary>
        TimeSpan? TimestampThreshold { get; set; }

        /// <summary>
        /// Creates a new record file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        void CreateNewRecordFile(string filePath);

        /// <summary>
        /// Starts the recording.
        /// </summary>
        void StartRecording();

        /// <summary>
        /// Stops the recording.
        /// </summary>
        void StopRecording();

        /// <summary>
        /// Adds a measure data to the record.
        /// </summary>
        /// <param name="data">The measure data.</param>
        void AddData(MeasureData data);
    }
}
