/*
 * Chooses the serial port that the communication and bootloader services use. The automatic path
 * searches the Windows device registry for entries matching one VID/PID pair. It keeps the first
 * port name that SerialPort currently reports and writes it to both services. The manual path lets
 * a caller list the ports SerialPort reports and set one of them, checked against that same list.
 * Either path gives both services the same name, so they stay on one port.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.Common.Resource;
using ALVATRO.ToolPattern.Logging;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    [Export(typeof(IComPortSelectorService))]
    public class ComPortSelectorService : IComPortSelectorService
    {
        private readonly ICommunicationService comService;

        private readonly IBootloaderService bootloader;

        [ImportingConstructor]
        public ComPortSelectorService(ICommunicationService comService, IBootloaderService bootloader)
        {
            this.comService = comService;
            this.bootloader = bootloader;
        }

        /// <summary>
        /// Returns true only when the registry lookup throws. This happens, for example, when a key
        /// it opens is missing, so OpenSubKey yields null and the next call fails. A lookup that
        /// finds no matching port returns "NC" without throwing, so it gives false.
        /// </summary>
        public bool PortMustBeChosen()
        {
            var result = true;

            try
            {
                this.GetComPortFromRegister();
            }
            catch (System.Exception)
            {
                result = false;
            }

            return !result;
        }

        public void AutoSetup()
        {
            var comPort = "NC";

            try
            {
                // When no matching port is present this is "NC", and that value is still written
                // to both services.
                comPort = this.GetComPortFromRegister();

                this.comService.COMPort = comPort;
                this.bootloader.COMPort = comPort;
            }
            catch (System.Exception e)
            {
                // Any failure is logged and replaced by a HardwareSearching
                // CommunicationException, including one thrown by either service's COMPort setter.
                // The original exception appears only in the log.
                Logger.Error(
                        2u,
                        $"COM PORT SELECTOR SERVICE - {nameof(this.AutoSetup)}", exception: e);
                throw CommunicationException.GetException(CommunicationError.HardwareSearching);
            }
        }

        private static List<string> ComPortNames(int vID, int pID)
        {
            // The IDs are written as four uppercase hex digits and the '.' matches any single
            // separator. So vID 255 and pID 16 match key names beginning "VID_00FF&PID_0010", in
            // any letter case.
            var mVid = new Regex(@"^VID_" + vID.ToString("X4") + @".PID_" + pID.ToString("X4"), RegexOptions.IgnoreCase);
            var comPorts = new List<string>();

            comPorts.Clear();

            // Walks Enum\<enumerator>\<device key>\<instance>\Device Parameters. Apart from Device
            // Parameters, a missing key returns null and the next call throws; PortMustBeChosen
            // and AutoSetup catch this.
            var oRootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum");

            var oDevInfSubKeyNames = oRootKey.GetSubKeyNames();
            foreach (var sDevInfName in oDevInfSubKeyNames)
            {
                var oDevInfKey = oRootKey.OpenSubKey(sDevInfName);

                var oDevInfSubKeyVidPid = oDevInfKey.GetSubKeyNames();

                foreach (var sVidPidKeyName in oDevInfSubKeyVidPid)
                {
                    if (mVid.Match(sVidPidKeyName).Success)
                    {
                        var oVidPidKey = oDevInfKey.OpenSubKey(sVidPidKeyName);

                        var oInstancesSubKeyName = oVidPidKey.GetSubKeyNames();

                        foreach (var sInstanceSubKeyName in oInstancesSubKeyName)
                        {
                            // An instance without a "Device Parameters" subkey yields null here
                            // and gives no port.
                            var oInstance = oVidPidKey.OpenSubKey(sInstanceSubKeyName).OpenSubKey("Device Parameters");
                            var sPortName = (string)oInstance?.GetValue("PortName");

                            if (!string.IsNullOrEmpty(sPortName))
                            {
                                // Names keep registry enumeration order and are not de-duplicated,
                                // so several instances can add the same port.
                                comPorts.Add(sPortName);
                            }
                        }
                    }
                }
            }

            return comPorts;
        }

        private string GetComPortFromRegister()
        {
            var result = "NC";

            var comPorts = ComPortNames(5854, 136);

            if (comPorts.Any())
            {
                // Takes the first registry candidate that SerialPort reports right now, skipping
                // names present in the registry but not currently available as ports. GetPortNames
                // is called again for each candidate tested.
                var port = comPorts.FirstOrDefault(x => SerialPort.GetPortNames().Contains(x));
                if (!string.IsNullOrEmpty(port))
                {
                    result = port;
                }
            }

            return result;
        }

        public void SetComPort(string comPort)
        {
            // Uses exact, case-sensitive equality against the ports present at call time. A null
            // or stale name fails the check and throws before either service is changed.
            if (GetAvailableComPort().Contains(comPort))
            {
                this.comService.COMPort = comPort;
                this.bootloader.COMPort = comPort;
            }
            else
            {
                throw new System.ArgumentException("COM port must be one of returned by GetAvailableComPorts() method", nameof(comPort));
            }
        }

        public IEnumerable<string> GetAvailableComPort()
        {
            return SerialPort.GetPortNames();
        }
    }

    static class ListStringHelper
    {
        public static void AddError(this  List<String> errors, string error, Parameter curParam)
        {
            errors.Add(error);
        }
    }
}
