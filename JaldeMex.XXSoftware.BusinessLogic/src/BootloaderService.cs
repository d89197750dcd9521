using System;
using System.ComponentModel.Composition;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Application logic implementation of <see cref="IBootloaderService"/> interface.
    /// </summary>
    [Export(typeof(IBootloaderService))]
    public class BootloaderService : IBootloaderService
    {
        /// <summary>
        /// Current internal service.
        /// </summary>
        private IBootloaderService internalService;

        /// <summary>
        /// Get internal service.
        /// </summary>
        public IBootloaderService InternalService
        {
            get
            {
                return this.internalService;
            }

            set
            {
                // The handler is moved from the old service to the new one, so log events are
                // never taken from two services at once and the old one keeps no reference back.
                if (this.internalService != null)
                {
                    this.internalService.UpdateLogEvent -= this.internalService_UpdateLogEvent;
                }

                this.internalService = value;

                if (this.internalService != null)
                {
                    this.internalService.UpdateLogEvent += this.internalService_UpdateLogEvent;
                }
            }
        }

        /// <summary>
        /// Internals the service update log event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="UpdateLogArgs"/> instance containing the event data.</param>
        private void internalService_UpdateLogEvent(object sender, UpdateLogArgs e)
        {
            // Events are raised again with this wrapper as the sender, so subscribers never see
            // the internal service.
            this.UpdateLogEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BootloaderService" /> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        [ImportingConstructor]
        public BootloaderService(IConfigurationProvider configuration)
        {
            // Enum.Parse is case-sensitive and throws if the configured string matches no member,
            // so a wrong value stops construction.
            CommunicationType communicationType = (CommunicationType)Enum.Parse(typeof(CommunicationType), configuration.CommunicationType);

            // Setting the value through the property also subscribes to the service's log events.
            this.InternalService = CommunicationFactory.GetBootloaderService(communicationType);
        }

        /// <summary>
        /// Verify the firmware file.
        /// </summary>
        /// <param name="path">The path to the firmware.</param>
        /// <returns>
        /// The version information from the file.
        /// </returns>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public BoxVersion VerifyFirmwareFile(string path)
        {
            // Every method below follows the same shape: CommunicationException passes through
            // unchanged, and any other exception is wrapped in a BusinessLogicException with the
            // translated message.
            try
            {
                if (this.InternalService != null)
                {
                    return this.InternalService.VerifyFirmwareFile(path);
                }

                // With no backend, an empty BoxVersion is returned instead of an error.
                return new BoxVersion();
            }
            catch (CommunicationException)
            {
                // Rethrow
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        /// <summary>
        /// Connects to a bootloader.
        /// </summary>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public void ConnectBootloader()
        {
            try
            {
                if (this.InternalService != null)
                {
                    // With no backend this call returns silently, so the caller cannot tell that
                    // nothing was connected.
                    this.InternalService.ConnectBootloader();
                }
            }
            catch (CommunicationException)
            {
                // Rethrow
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        /// <summary>
        /// Updates the firmware.
        /// </summary>
        /// <param name="path">The path to the firmware.</param>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public void UpdateFirmware(string path)
        {
            try
            {
                if (this.InternalService != null)
                {
                    this.InternalService.UpdateFirmware(path);
                }
            }
            catch (CommunicationException)
            {
                // Rethrow
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        /// <summary>
        /// Gets the firmware version from the Box.
        /// </summary>
        /// <returns>
        /// The version information from the firmware from the Box.
        /// </returns>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public BoxVersion GetFirmwareVersion()
        {
            try
            {
                if (this.InternalService != null)
                {
                    return this.InternalService.GetFirmwareVersion();
                }

                return new BoxVersion();
            }
            catch (CommunicationException)
            {
                // Rethrow
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        /// <summary>
        /// Clears the current version in the firmware.
        /// </summary>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public void ClearCurrentVersion()
        {
            try
            {
                if (this.InternalService != null)
                {
                    this.InternalService.ClearCurrentVersion();
                }
            }
            catch (CommunicationException)
            {
                // Rethrow
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        /// <summary>
        /// Kills the connection.
        /// </summary>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public void KillConnection()
        {
            try
            {
                if (this.InternalService != null)
                {
                    this.InternalService.KillConnection();
                }
            }
            catch (CommunicationException)
            {
                // Rethrow
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        /// <summary>
        /// Gets or sets the COM port name.
        /// </summary>
        /// <value>
        /// The COM port name.
        /// </value>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public string COMPort
        {
            get
            {
                if (this.InternalService != null)
                {
                    return this.InternalService.COMPort;
                }

                // The getter has no try/catch, so an exception from the backend getter reaches the
                // caller unwrapped.
                return string.Empty;
            }

            set
            {
                try
                {
                    if (this.InternalService != null)
                    {
                        this.InternalService.COMPort = value;
                    }
                }
                catch (CommunicationException)
                {
                    // Rethrow
                    throw;
                }
                catch (System.Exception e)
                {
                    throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
                }
            }
        }

        /// <summary>
        /// Occurs when [update log event].
        /// </summary>
        public event EventHandler<UpdateLogArgs> UpdateLogEvent;

        /// <summary>
        /// Permits to decrypt the file.
        /// </summary>
        /// <param name="pathFile">The file path.</param>
        /// <param name="outputPathFile">The output path.</param>
        /// <returns>
        /// Indicates whether the function is a success.
        /// </returns>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public bool FileDecryption(string pathFile, string outputPathFile)
        {
            try
            {
                if (this.InternalService != null)
                {
                    return this.InternalService.FileDecryption(pathFile, outputPathFile);
                }

                // With no backend, false is returned, the same as a failed decryption.
                return false;
            }
            catch (CommunicationException)
            {
                // Rethrow
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        /// <summary>
        /// Files the encryption.
        /// </summary>
        /// <param name="pathFile">The file path.</param>
        /// <param name="outputPathFile">The output path.</param>
        /// <returns>
        /// Indicates whether the function is a success.
        /// </returns>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public bool FileEncryption(string pathFile, string outputPathFile)
        {
            try
            {
                if (this.InternalService != null)
                {
                    return this.InternalService.FileEncryption(pathFile, outputPathFile);
                }

                return false;
            }
            catch (CommunicationException)
            {
                // Rethrow
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }

        /// <summary>
        /// Checks the digital signature.
        /// </summary>
        /// <returns>
        /// Boolean, determines if the file is in a good format.
        /// </returns>
        /// <exception cref="JaldeMex.XXSoftware.BusinessModel.Exception.BusinessLogicException">BusinessExceptionCommunicationError.</exception>
        public bool CheckDigitalSignature()
        {
            try
            {
                if (this.InternalService != null)
                {
                    return this.InternalService.CheckDigitalSignature();
                }

                // With no backend, false is returned, so the file is treated as not in a good
                // format.
                return false;
            }
            catch (CommunicationException)
            {
                // Rethrow
                throw;
            }
            catch (System.Exception e)
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionCommunicationError, e.Message), e);
            }
        }
    }
}
