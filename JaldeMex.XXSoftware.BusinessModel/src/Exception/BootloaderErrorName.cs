namespace JaldeMex.XXSoftware.BusinessModel.Exception
{
    /// <summary>
    ///     Error type from the Sut core boot loader.
    /// </summary>
    public enum BootloaderErrorName
    {
        /// <summary>
        ///     Given file couldn't be opened.
        /// </summary>
        errorDriver_FileCouldNotOpen = -10,

        /// <summary>
        ///     File failed import.
        /// </summary>
        errorDriver_FileFailedImport = -11,

        /// <summary>
        ///     File checksum failure.
        /// </summary>
        errorDriver_FileChecksum = -12,

        /// <summary>
        ///     Device couldn't be found.
        /// </summary>
        errorDriver_DeviceNotFound = -20,

        /// <summary>
        ///     Detected device was wrong.
        /// </summary>
        errorDriver_DeviceWrong = -21,

        /// <summary>
        ///     Com port related error.
        /// </summary>
        errorDriver_ComPort = -22,

        /// <summary>
        ///     Bootloader didn't start.
        /// </summary>
        errorDriver_BootloaderNotRun = -30,

        /// <summary>
        ///     Erase flash error encountered.
        /// </summary>
        errorDriver_EraseFlash = -31,

        /// <summary>
        ///     Write flash error encountered.
        /// </summary>
        errorDriver_WriteFlash = -32,

        /// <summary>
        ///     Flash verification was wrong.
        /// </summary>
        errorDriver_VerifyFlash = -33,

        /// <summary>
        ///     EEProm verification was wrong.
        /// </summary>
        errorDriver_VerifyEeprom = -34,

        /// <summary>
        ///     Config verification was wrong.
        /// </summary>
        errorDriver_VerifyConfig = -35,

        /// <summary>
        ///     Application didn't start.
        /// </summary>
        errorDriver_RunApplication = -36,

        /// <summary>
        ///     Parameters were not correct.
        /// </summary>
        errorDriver_NoParameters = -1, //This one is never thrown by SutCore

        /// <summary>
        ///     Parameters were incorrect.
        /// </summary>
        errorDriver_WrongParameters = -2 //This one is never thrown by SutCore
    }
}
