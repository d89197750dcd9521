// Stand-in for the XX Box (the USB box, VID 0x16DE PID 0x0088) and the sensor plugged into it: the MEF
// part CommunicationFactory asks for under "BOX" and "MOCK", for ICommunicationService and
// IBootloaderService. One shared instance stands for one box; no serial port is opened. The box and
// sensor start as XXBoxStandIn.ini beside this dll describes them (BoxSettings.cs); what the program
// writes to them stays in memory until the process ends. CurrentState tells the action under way, as 009
// describes it: None = no action (whether a session is open or not), InCommunication = reading or writing
// the sensor's parameters or measuring, InConfiguration = changing the sensor's reference name.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace JaldeMex.XXSoftware.XXBoxStandIn
{
    [Export(CommunicationExportContract.Box, typeof(ICommunicationService))]
    [Export(CommunicationExportContract.Mock, typeof(ICommunicationService))]
    [Export(CommunicationExportContract.Box, typeof(IBootloaderService))]
    [Export(CommunicationExportContract.Mock, typeof(IBootloaderService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class XXBox : ICommunicationService, IBootloaderService
    {
        private const string NoPort = "NC";

        /// <summary>Box reports are sent at most this often (ms); faster cycles come several to a report.</summary>
        private const int ReportPeriod = 50;

        private readonly object sync = new object();
        private readonly BoxSettings device;
        private readonly List<MeasureData> samples = new List<MeasureData>();
        private volatile CommunicationState state = CommunicationState.None;
        private string sessionPort;
        private bool bootloaderMode;
        private BoxVersion readVersion;
        private SensorMeasure measure;
        private Timer measureTimer;

        public XXBox()
        {
            this.device = BoxSettings.Load(Path.Combine(Path.GetDirectoryName(typeof(XXBox).Assembly.Location), "XXBoxStandIn.ini"));
        }

        public event EventHandler MeasureDataAvailable;

        public event EventHandler<CommunicationStateArgs> StateChanged;

        public event EventHandler<ActionTerminatedEventArgs> ActionTerminated;

        public event EventHandler<ExceptionEventArgs> MeasureError;

        public event EventHandler<UpdateLogArgs> UpdateLogEvent;

        public CommunicationState CurrentState
        {
            get { return this.state; }
        }

        public string COMPort { get; set; }

        public bool AnalyzerInProgress { get; set; }

        /// <summary>A session is open while the port it was opened on is still the selected one.</summary>
        private bool SessionOpen
        {
            get { return this.sessionPort != null && this.sessionPort == this.COMPort; }
        }

        private bool PortSelected
        {
            get { return !string.IsNullOrEmpty(this.COMPort) && this.COMPort != NoPort; }
        }

        public void Connect()
        {
            if (!this.PortSelected)
            {
                throw CommunicationException.GetException(CommunicationError.errorDriver_COMConnect);
            }

            if (this.device.Version == null || this.bootloaderMode)
            {
                throw CommunicationException.GetException(CommunicationError.errorDriver_BoxConnect);
            }

            this.sessionPort = this.COMPort;
        }

        public void Disconnect()
        {
            this.StopMeasuring();
            this.sessionPort = null;
        }

        public bool IsConnected()
        {
            return this.SessionOpen && !string.IsNullOrEmpty(this.Stored(ParameterId.SensorReference));
        }

        public void SensorDetectionMode()
        {
            this.RequireSession();
            lock (this.sync)
            {
                this.measure?.ReadDetectionModes(this.device.SensorValues);
            }
        }

        public string GetReferenceSensor()
        {
            this.RequireSession();
            return this.Stored(ParameterId.SensorReference) ?? string.Empty;
        }

        public void UpdateReferenceName(string aNewName)
        {
            this.RequireSession();
            this.SetState(CommunicationState.InConfiguration);
            lock (this.sync)
            {
                this.device.SensorValues[ParameterId.SensorReference] = aNewName ?? string.Empty;
            }

            this.EndAction();
        }

        /// <summary>
        /// Writes the values to the sensor (reference, reply code and read-only values are the sensor's
        /// own and are not written). A value its memory cannot hold (text longer than the parameter's
        /// size, a number out of its size's range) is refused; the reply code (126) then tells how many were.
        /// </summary>
        public void UploadParameter(IEnumerable<Parameter> parameterList)
        {
            this.RequireSession();
            this.SetState(CommunicationState.InCommunication);
            try
            {
                lock (this.sync)
                {
                    int refused = 0;
                    foreach (Parameter parameter in parameterList.Where(x => x.Value != null && !x.ReadOnly
                        && x.Address != ParameterId.SensorReference && x.Address != ParameterId.UploadOnGoing))
                    {
                        if (!Fits(parameter))
                        {
                            refused++;
                            continue;
                        }

                        // One value may live at several hardware addresses of the sensor.
                        foreach (int address in new[] { parameter.Address }.Concat(parameter.HardwareAddress.Skip(1)))
                        {
                            this.device.SensorValues[address] = parameter.Value;
                        }
                    }

                    this.device.SensorValues[ParameterId.UploadOnGoing] = refused.ToString();
                }
            }
            finally
            {
                this.EndAction();
            }

            this.ActionTerminated?.Invoke(this, new ActionTerminatedEventArgs(CommunicationAction.Upload));
        }

        /// <summary>
        /// Reads the sensor's values into the given parameters. A value the sensor has never been given
        /// is the parameter's default value, which the sensor keeps from then on.
        /// </summary>
        public void DownloadParameter(IEnumerable<Parameter> parameterList)
        {
            this.RequireSession();
            this.SetState(CommunicationState.InCommunication);
            try
            {
                lock (this.sync)
                {
                    foreach (Parameter parameter in parameterList)
                    {
                        string value = this.Stored(parameter.Address);
                        if (value == null && parameter.DefaultValue.HasValue)
                        {
                            value = this.device.SensorValues[parameter.Address] = parameter.DefaultValue.Value.ToString();
                        }

                        parameter.Value = value;
                    }
                }
            }
            finally
            {
                this.EndAction();
            }

            this.ActionTerminated?.Invoke(this, new ActionTerminatedEventArgs(CommunicationAction.Download));
        }

        public void StartMeasuring(IProjectService projectService, IParameterService parameterService)
        {
            this.RequireSession();
            lock (this.sync)
            {
                if (this.measure != null)
                {
                    return;
                }

                this.measure = new SensorMeasure(this.device.SensorValues, projectService?.CurrentProject?.CurrentSensor, DateTime.Now);
                this.samples.Clear();
                this.AnalyzerInProgress = true;
                int period = Math.Max(this.measure.CycleTime, ReportPeriod);
                this.measureTimer = new Timer(this.OnMeasureTimer, this.measure, period, period);
            }

            this.SetState(CommunicationState.InCommunication);
        }

        public IEnumerable<MeasureData> GetLastMeasure()
        {
            lock (this.sync)
            {
                List<MeasureData> result = this.samples.ToList();
                this.samples.Clear();
                return result;
            }
        }

        public void StopMeasuring()
        {
            lock (this.sync)
            {
                if (this.measure == null)
                {
                    return;
                }

                this.measure = null;
                this.measureTimer.Dispose();
                this.measureTimer = null;
                this.AnalyzerInProgress = false;
            }

            this.SetState(CommunicationState.None);
            this.ActionTerminated?.Invoke(this, new ActionTerminatedEventArgs(CommunicationAction.Measure));
        }

        public BoxVersion GetFirmwareVersion()
        {
            if (!this.PortSelected || this.device.Version == null)
            {
                return null;
            }

            if (this.readVersion == null)
            {
                this.readVersion = new BoxVersion { Hardware = this.device.Version.Hardware, Firmware = this.device.Version.Firmware, InternalCode = this.device.Version.InternalCode };
            }

            return this.readVersion;
        }

        public void ClearCurrentVersion()
        {
            this.readVersion = null;
        }

        public BoxVersion VerifyFirmwareFile(string path)
        {
            return FirmwareImage.Read(path).Version;
        }

        /// <summary>Takes the image out of a firmware file (format: FirmwareImage.cs); false if it is none.</summary>
        public bool FileDecryption(string pathFile, string outputPathFile)
        {
            string[] lines = File.ReadAllLines(pathFile);
            if (lines.Length < 2 || lines[0] != FirmwareImage.FileHeader || lines[1].Trim() != FirmwareImage.ImageHeader)
            {
                return false;
            }

            File.WriteAllLines(outputPathFile, lines.Skip(1));
            return true;
        }

        /// <summary>Makes a firmware file of an image (format: FirmwareImage.cs); false if it is none.</summary>
        public bool FileEncryption(string pathFile, string outputPathFile)
        {
            string[] lines = File.ReadAllLines(pathFile);
            if (lines.Length == 0 || lines[0].Trim() != FirmwareImage.ImageHeader)
            {
                return false;
            }

            File.WriteAllLines(outputPathFile, new[] { FirmwareImage.FileHeader }.Concat(lines));
            return true;
        }

        /// <summary>
        /// The program updating the box must carry its publisher's signature: the certificate the
        /// program file is signed with has to build a valid chain. An unsigned program fails.
        /// </summary>
        public bool CheckDigitalSignature()
        {
            Assembly program = Assembly.GetEntryAssembly();
            if (program == null)
            {
                return false;
            }

            try
            {
                return new X509Certificate2(X509Certificate.CreateFromSignedFile(program.Location)).Verify();
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        /// <summary>Restarts the box in its bootloader (closing a sensor session) on the selected port.</summary>
        public void ConnectBootloader()
        {
            if (!this.PortSelected)
            {
                throw FirmwareImage.Error(BootloaderErrorName.errorDriver_ComPort, this.COMPort);
            }

            if (this.device.Version == null)
            {
                throw FirmwareImage.Error(BootloaderErrorName.errorDriver_DeviceNotFound, this.COMPort);
            }

            this.Disconnect();
            this.bootloaderMode = true;
            this.Log(string.Format("Bootloader of the XX Box {0} connected on {1}.", this.device.Version, this.COMPort));
        }

        /// <summary>Flashes an image into the box; it must be built for the box's hardware.</summary>
        public void UpdateFirmware(string path)
        {
            if (!this.bootloaderMode)
            {
                throw FirmwareImage.Error(BootloaderErrorName.errorDriver_BootloaderNotRun, this.COMPort);
            }

            FirmwareImage image = FirmwareImage.Read(path);
            if (image.Version.Hardware != this.device.Version.Hardware)
            {
                throw FirmwareImage.Error(BootloaderErrorName.errorDriver_DeviceWrong, string.Format("hardware {0}, file for hardware {1}", this.device.Version.Hardware, image.Version.Hardware));
            }

            this.Log("Erasing flash...");
            this.Log(string.Format("Writing flash: {0} bytes...", image.Program.Length));
            this.Log("Verifying flash...");
            this.device.Version = image.Version;
            this.readVersion = null;
            this.Log(string.Format("Firmware {0} installed.", image.Version));
            this.ActionTerminated?.Invoke(this, new ActionTerminatedEventArgs(CommunicationAction.Firmware));
        }

        /// <summary>Leaves the bootloader: the box restarts with its firmware.</summary>
        public void KillConnection()
        {
            if (this.bootloaderMode)
            {
                this.bootloaderMode = false;
                this.Log("Bootloader connection closed.");
            }
        }

        private void OnMeasureTimer(object running)
        {
            Exception error = null;
            bool available = false;
            lock (this.sync)
            {
                if (this.measure != running)
                {
                    return;
                }

                try
                {
                    if (!this.SessionOpen)
                    {
                        throw CommunicationException.GetException(CommunicationError.errorDriver_Measure);
                    }

                    available = this.measure.MeasureUntil(DateTime.Now, this.samples);
                }
                catch (Exception e)
                {
                    error = e;
                }
            }

            if (error != null)
            {
                // The box is gone from the selected port, or measuring failed: the measure and the session end.
                this.Disconnect();
                this.MeasureError?.Invoke(this, new ExceptionEventArgs(error));
            }
            else if (available)
            {
                this.MeasureDataAvailable?.Invoke(this, EventArgs.Empty);
            }
        }

        private void RequireSession()
        {
            if (!this.SessionOpen)
            {
                throw CommunicationException.GetException(CommunicationError.errorDriver_BoxConnect);
            }
        }

        private string Stored(int address)
        {
            lock (this.sync)
            {
                string value;
                return this.device.SensorValues.TryGetValue(address, out value) ? value : null;
            }
        }

        /// <summary>Whether the sensor memory holds the value, in the parameter's size in bytes (0: not limited).</summary>
        private static bool Fits(Parameter parameter)
        {
            double number;
            if (parameter.Size <= 0 || parameter.Size >= 8)
            {
                return true;
            }

            if (double.TryParse(parameter.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            {
                return number >= -(1L << (8 * parameter.Size - 1)) && number < (1L << (8 * parameter.Size));
            }

            return parameter.Value.Length <= parameter.Size;
        }

        /// <summary>After an action the state is the measure's if one runs, else none.</summary>
        private void EndAction()
        {
            this.SetState(this.measure != null ? CommunicationState.InCommunication : CommunicationState.None);
        }

        private void SetState(CommunicationState newState)
        {
            if (this.state != newState)
            {
                this.state = newState;
                this.StateChanged?.Invoke(this, new CommunicationStateArgs(newState));
            }
        }

        private void Log(string line)
        {
            this.UpdateLogEvent?.Invoke(this, new UpdateLogArgs(line));
        }
    }
}
