/*
 * Opens and closes a serial session with the box on top of the communication service. TryConnect
 * has the port selector set up the port, connects, reads the firmware version through the
 * bootloader service and writes it into the SUT connection's product values. Disconnect closes the
 * link and clears the session flag. The ActionTerminated handler also closes the link after
 * actions end. The ignoreTerminatedAction flag is shared by TryConnect, that handler and
 * Disconnect, and decides whether an ended upload or download drops the connection.
 */
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System;

namespace MainModulePresentation.Service
{
    /// <summary>
    /// service implementation
    /// </summary>
    [CLSCompliant(false)]
    public class ComSessionService : IComSessionService
    {
        #region Private Fields

        private ICommunicationService comService;
        private IComPortSelectorService comPortSelector;
        private Cinch.IUIVisualizerService visualizerService;
        private Cinch.IMessageBoxService messageBoxService;
        private IPopupService popupService;
        private ISutBrickService sutBrickService;
        private IBootloaderService bootloaderService;
        /// <summary>
        /// Set by TryConnect from maintainSession and cleared by Disconnect; while it is true, an
        /// ended Upload or Download leaves the link open, but an ended Firmware action still
        /// disconnects.
        /// </summary>
        private bool ignoreTerminatedAction;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ComSessionService"/> class.
        /// </summary>
        public ComSessionService(ICommunicationService communicationService,
                                    IComPortSelectorService comPortSelector,
                                    Cinch.IUIVisualizerService visualizerService,
                                    Cinch.IMessageBoxService messageBoxService,
                                    IPopupService popupService,
                                    ISutBrickService sutBrickService,
                                    IBootloaderService bootloaderService)
        {
            comService = communicationService;
            this.comPortSelector = comPortSelector;
            this.visualizerService = visualizerService;
            this.messageBoxService = messageBoxService;
            this.popupService = popupService;
            this.sutBrickService = sutBrickService;
            this.bootloaderService = bootloaderService;

            // The handler is attached at construction, so termination events are handled from the
            // start of this instance's life, before any TryConnect call.
            comService.ActionTerminated += OnComServiceActionTerminated;
        }

        #endregion Public Constructors

        #region Private Methods
        private void OnComServiceActionTerminated(object sender, ActionTerminatedEventArgs e)
        {
            // Action values other than the three cases below pass through the switch with no
            // effect.
            switch (e.Action)
            {
                // Firmware actions close the link whatever ignoreTerminatedAction holds.
                case CommunicationAction.Firmware:
                    comService.Disconnect();
                    break;

                case CommunicationAction.Upload:
                case CommunicationAction.Download:
                    // With maintainSession true in the last TryConnect, the connection survives
                    // the transfer so the session can continue.
                    if (!ignoreTerminatedAction)
                    {
                        comService.Disconnect();
                    }
                    break;
            }
        }
        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// Tries to connect.
        /// </summary>
        ///  <param name="maintainSession">set to <c>true</c> to preserve current modification.</param>
        /// <returns>True if connection has been made, otherwise false</returns>
        public bool TryConnect(bool maintainSession = false)
        {
            bool connected = false;

            // Stored before AutoSetup and Connect, so the flag keeps its new value even if either
            // of them throws.
            ignoreTerminatedAction = maintainSession;

            // set COM port to the one already in use
            comPortSelector.AutoSetup();

            // Only the literal "NC" is rejected here; IsComPortSelected also treats a null or
            // empty port as not selected.
            if (comService.COMPort != "NC")
            {
                comService.Connect();

                // The version is read only after Connect; a null version skips the product value
                // update but the method still reports a connection.
                BoxVersion currentVersion = GetCurrentVersion();
                if (currentVersion != null)
                {
                    // Without a SUT connection the version is read but not stored anywhere.
                    if(sutBrickService.SutConnect!=null)
                    sutBrickService.SutConnect.SetProductValue(sutBrickService.GroupSelectorGeneral, sutBrickService.ApplicationXXBoxFirmVersion, FormatVersion(currentVersion));

                }

                // The method never returns false: it either returns true here or throws below.
                connected = true;
            }
            else
            {
                // A port left at "NC" after AutoSetup is reported as a CommunicationException
                // rather than a false result.
                throw CommunicationException.GetException(3, null);
            }

            return connected;
        }

        /// <summary>
        /// Formats the version.
        /// </summary>
        /// <param name="currentVersion">The current version.</param>
        /// <returns></returns>
        private static string FormatVersion(BoxVersion currentVersion)
        {
            // Each part is padded to at least two digits: Hardware 1, Firmware 2, InternalCode 15
            // give "01.02.15", while a value of 123 stays "123".
            return string.Format("{0:00}.{1:00}.{2:00}", currentVersion.Hardware, currentVersion.Firmware, currentVersion.InternalCode);
        }


        /// <summary>
        /// Determines whether a connection has been made
        /// </summary>
        /// <returns>True if com port has been selected, otherwise false</returns>
        public bool IsComPortSelected()
        {
            // For example "COM3" gives true, while "NC", null or "" give false.
            return comService.COMPort != "NC" && !string.IsNullOrEmpty(comService.COMPort);
        }

        /// <summary>
        /// Gets the current version.
        /// </summary>
        /// <returns>Current sensor BoxVersion</returns>
        public BoxVersion GetCurrentVersion()
        {
            return bootloaderService.GetFirmwareVersion();
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public void Disconnect()
        {            
            comService.Disconnect();

            // Reset after closing, so the next session starts with termination-driven disconnects
            // enabled unless TryConnect sets the flag again.
            ignoreTerminatedAction = false;
        }


        #endregion Public Methods
    }
}
