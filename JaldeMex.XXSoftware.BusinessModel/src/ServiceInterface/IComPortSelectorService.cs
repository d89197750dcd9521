using System.Collections.Generic;

namespace JaldeMex.XXSoftware.BusinessModel.ServiceInterface
{
    /// <summary>
    /// Describes methods used to select the COM port.
    /// </summary>
    public interface IComPortSelectorService
    {
        /// <summary>
        /// Returns true if the port must be chosen by the user.
        /// </summary>
        bool PortMustBeChosen();

        /// <summary>
        /// Sets up the COM port automatically.
        /// </summary>
        void AutoSetup();

        /// <summary>
        /// Gets the available COM ports.
        /// </summary>
        /// <returns>Available COM port list</returns>
        IEnumerable<string> GetAvailableComPort();

        /// <summary>
        /// Sets the COM port.
        /// </summary>
        /// <param name="comPort">The COM port.</param>
        void SetComPort(string comPort);
    }
}
