namespace JaldeMex.XXSoftware.BusinessModel.Exception
{
    /// <summary>
    ///     Error thrown by Sut Core related to communication process.
    /// </summary>
    public enum CommunicationError
    {
        /// <summary>
        ///     Problem with SensorOutput name.
        /// </summary>
        errorDriver_ValueRefer = 1,

        /// <summary>
        ///     SensorOutput is incompatible with software.
        /// </summary>
        errorDriver_CompatRef = 2,

        /// <summary>
        ///     Problem communicating with SensorOutput.
        /// </summary>
        errorDriver_BoxConnect = 3,

        /// <summary>
        ///     Sensor is not receiving anymore data.
        /// </summary>
        errorDriver_SensorConnect = 4,

        /// <summary>
        ///     Communication with SensorOutput is interrupted.
        /// </summary>
        errorDriver_COMConnect = 5,

        /// <summary>
        ///     SensorOutput-Sensor communication stopped.
        /// </summary>
        errorDriver_StopConnect = 6,

        /// <summary>
        ///     Problem downloading parameterData from PC to SensorOutput.
        /// </summary>
        errorDriver_ParamDownload = 7,

        /// <summary>
        ///     Din't communicate when downloading parameterData.
        /// </summary>
        errorDriver_Download = 8,

        /// <summary>
        ///     Downloading process stopped.
        /// </summary>
        errorDriver_StopDownload = 9,

        /// <summary>
        ///     Problem when importing parameterData from SensorOutput to PC.
        /// </summary>
        errorDriver_ParamUpload = 10,

        /// <summary>
        ///     Din't communicate when importing parameterData.
        /// </summary>
        errorDriver_Upload = 11,

        /// <summary>
        ///     Importing process stopped.
        /// </summary>
        errorDriver_StopUpload = 12,

        /// <summary>
        ///     Problem during measure process.
        /// </summary>
        errorDriver_ValueMeasure = 13,

        /// <summary>
        ///     Din't communicate while measure process.
        /// </summary>
        errorDriver_Measure = 14,

        /// <summary>
        ///     Measure process stopped.
        /// </summary>
        errorDriver_StopMeasure = 15,

        /// <summary>
        ///     The XX Box could not be searched for among the serial ports.
        /// </summary>
        HardwareSearching = 16
    }
}
