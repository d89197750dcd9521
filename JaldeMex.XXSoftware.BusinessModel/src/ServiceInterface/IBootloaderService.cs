using JaldeMex.XXSoftware.BusinessModel.Entity;
using System;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Describes methods and properties used to update the box firmware.
    /// </summary>
    public interface IBootloaderService
    {
        /// <summary>
        /// Occurs when the update log changes.
        /// </summary>
        event EventHandler<UpdateLogArgs> UpdateLogEvent;

        /// <summary>
        /// Gets or sets the selected COM port.
        /// </summary>
        string COMPort { get; set; }

        /// <summary>
        /// Verifies the firmware file.
        /// </summary>
        /// <param name="path">The firmware file path.</param>
        /// <returns>Version of the firmware file</returns>
        BoxVersion VerifyFirmwareFile(string path);

        /// <summary>
        /// Connects the bootloader.
        /// </summary>
        void ConnectBootloader();

        /// <summary>
        /// Kills the connection.
        /// </summary>
        void KillConnection();

        /// <summary>
        /// Updates the firmware.
        /// </summary>
        /// <param name="path">The firmware file path.</param>
        void UpdateFirmware(string path);

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <returns>Version of the firmware</returns>
        BoxVersion GetFirmwareVersion();

        /// <summary>
        /// Clears the current version.
        /// </summary>
        void ClearCurrentVersion();

        /// <summary>
        /// Decrypts a file.
        /// </summary>
        /// <param name="pathFile">The source file path.</param>
        /// <param name="outputPathFile">The output file path.</param>
        /// <returns><c>true</c> if succeeded, <c>false</c> otherwise</returns>
        bool FileDecryption(string pathFile, string outputPathFile);

        /// <summary>
        /// Encrypts a file.
        /// </summary>
        /// <param name="pathFile">The source file path.</param>
        /// <param name="outputPathFile">The output file path.</param>
        /// <returns><c>true</c> if succeeded, <c>false</c> otherwise</returns>
        bool FileEncryption(string pathFile, string outputPathFile);

        /// <summary>
        /// Checks the digital signature.
        /// </summary>
        /// <returns><c>true</c> if the signature is valid, <c>false</c> otherwise</returns>
        bool CheckDigitalSignature();
    }
}
