using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;
using JaldeMex.XXSoftware.BusinessModel.DataAccess;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using ALVATRO.ToolPattern.Parameters;

namespace JaldeMex.XXSoftware.BusinessLogic
{
    /// <summary>
    /// Project service
    /// </summary>
    /// <seealso cref="IProjectService" />
    [Export(typeof(IProjectService))]
    public class ProjectService : IProjectService
    {
        #region private properties
        /// <summary>
        /// The current project
        /// </summary>
        private Project currentProject;

        /// <summary>
        /// Gets the user setting service.
        /// </summary>
        /// <value>The user setting service.</value>
        private IUserSettingService UserSettingService { get; set; }

        /// <summary>
        /// Gets the unit of work.
        /// </summary>
        /// <value>The unit of work.</value>
        private IUnitOfWork UnitOfWork { get; set; }

        /// <summary>
        /// Gets the communication serice.
        /// </summary>
        /// <value>The communication serice.</value>
        private ICommunicationService CommunicationService { get; set; }

        /// <summary>
        /// Gets the ALVATRO parameters service.
        /// </summary>
        /// <value>The ALVATRO parameters service.</value>
        private IParametersService TSFparametersService { get; set; }

        /// <summary>
        /// Gets the Sut brick service.
        /// </summary>
        /// <value>The Sut brick service.</value>
        private ISutBrickService SutBrickService { get; set; }

        /// <summary>Format date time used to save a project file</summary>
        private const string dateTimeSaveFormat = "yyyy/MM/dd HH:mm:ss";
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectService"/> class.
        /// </summary>
        /// <param name="unitOfWork">The unit of work.</param>
        /// <param name="userSettingService">The user setting service.</param>
        /// <param name="comService">The com service.</param>
        /// <param name="TSFparametersService">The ALVATRO parameters service.</param>
        /// <param name="sutBrickService">The Sut brick service.</param>
        [ImportingConstructor]
        public ProjectService(IUnitOfWork unitOfWork, IUserSettingService userSettingService, ICommunicationService comService, IParametersService TSFparametersService, ISutBrickService sutBrickService)
        {
            UnitOfWork = unitOfWork;
            CommunicationService = comService;
            UserSettingService = userSettingService;
            this.TSFparametersService = TSFparametersService;
            SutBrickService = sutBrickService;
        }
        #endregion

        #region IProjectService members
        /// <summary>
        /// Gets a value indicating whether this instance has current sensor.
        /// </summary>
        /// <value><c>true</c> if this instance has current sensor; otherwise, <c>false</c>.</value>
        public bool HasCurrentSensor
        {
            get
            {
                return CurrentProject != null && CurrentProject.CurrentSensor != null;
            }
        }

        /// <summary>
        /// Gets the current project.
        /// </summary>
        /// <value>The current project.</value>
        public Project CurrentProject
        {
            get
            {
                return currentProject;
            }

            private set
            {
                currentProject = value;
                // Subscribers are notified on every assignment, including when the same project or
                // null is assigned again, so a reopened or newly created project always raises
                // ProjectChanged.
                ProjectChanged?.Invoke(this, new ProjectEventArgs(value));
            }
        }

        /// <summary>
        /// Creates the new project.
        /// </summary>
        public void CreateNewProject()
        {
            Project newProject = new Project();
            DateTime currentDate = DateTime.Now;
            newProject.CreationDate = currentDate;
            string min = currentDate.Minute.ToString("00");
            string hour = currentDate.Hour.ToString("00");
            string day = currentDate.Day.ToString("00");
            string month = currentDate.Month.ToString("00");
            // Substring(2) keeps the last two digits of the four-digit year, so 2024 becomes "24".
            string year = currentDate.Year.ToString("0000").Substring(2);
            // The name packs minute, hour, day, month and two-digit year in that order, so 14:07
            // on 3 March 2024 gives config_0714030324.cfxx; projects created within the same
            // minute get the same name.
            newProject.FileName = string.Format("config_{0}{1}{2}{3}{4}.cfxx", min, hour, day, month, year);
            CurrentProject = newProject;
        }

        /// <summary>
        /// Saves the project.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <exception cref="BusinessLogicException">No sensor is selected</exception>
        public void SaveProject(string fileName)
        {
            if (CurrentProject != null && CurrentProject.CurrentSensor != null)
            {
                // before saving cascade write common parameters
                cascadingWriteCommonParameters();
                // verify current parameter values
                var controlsResult = this.CheckCurrentParametersValidity();
                // Any validation message blocks the save, and all messages are reported together
                // in one exception so no partial file is written.
                if (controlsResult.Length != 0)
                {
                    throw new BusinessLogicException(controlsResult.ToString());
                }

                CurrentProject.LastModification = DateTime.Now;
                XDocument doc = new XDocument();
                XElement project = new XElement("Project");
                // The fixed format uses "/" as a custom date separator, which is replaced by the
                // current culture's separator; OpenProject reads it back with culture-dependent
                // DateTime.Parse.
                project.Add(new XAttribute("CreationDate", CurrentProject.CreationDate.ToString(dateTimeSaveFormat)));
                project.Add(new XAttribute("LastModification", CurrentProject.LastModification.ToString(dateTimeSaveFormat)));
                project.Add(new XAttribute("Brand", "Wellezo"));
                project.Add(new XAttribute("FileName", Path.GetFileName(fileName)));
                project.Add(new XAttribute("DistanceUnit", this.UserSettingService.DistanceUnitALVATRO.ToString()));

                XElement sensor = new XElement("Sensor");
                sensor.Add(new XAttribute("Reference", CurrentProject.CurrentSensor.Reference));

                var parameterService = new ParameterService(this, this.UserSettingService, null, UnitOfWork, this.TSFparametersService);
                // Only parameters held in sensor memory are persisted; OpenProject restores values
                // by address, so other parameters revert to database values on reload.
                foreach (var param in CurrentProject.CurrentSensor.Parameter.Where(x => x.InMemory))
                {
                    XElement parameter = new XElement("Parameter");
                    parameter.Add(new XAttribute("Address", param.Address));
                    // Values are written as ReadParameter returns them, not the raw Value, and
                    // OpenProject passes them back through GetValueToWriteParameter to convert
                    // them again.
                    parameter.Add(new XAttribute("Value", parameterService.ReadParameter(param.Address)));
                    sensor.Add(parameter);
                }

                project.Add(sensor);
                doc.Add(project);
                doc.Save(fileName);

                // The stored file name is the bare name without the folder, matching what
                // OpenProject sets.
                CurrentProject.HasModification = false;
                CurrentProject.FileName = Path.GetFileName(fileName);
            }
            else
            {
                throw new BusinessLogicException(Translation.BusinessExceptionNoSelectSensor);
            }
        }

        /// <summary>
        /// Opens the project.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <exception cref="BusinessLogicException">
        /// Sensor [{0}] not found.
        /// or
        /// Parameter [{0}] not found.
        /// </exception>
        public void OpenProject(string fileName)
        {
            using (var file = new FileStream(fileName, FileMode.Open))
            {
                var doc = XDocument.Load(file);

                Project project = new Project();
                XElement xelProject = doc.Element("Project");
                project.CreationDate = DateTime.Parse(xelProject.Attribute("CreationDate").Value);
                project.LastModification = DateTime.Parse(xelProject.Attribute("LastModification").Value);
                project.FileName = Path.GetFileName(fileName);
                // The distance unit is applied to user settings before parameter values are
                // converted below, since the conversion may depend on it; an unknown unit name
                // makes Enum.Parse throw.
                this.UserSettingService.DistanceUnitALVATRO = (UserDistanceUnit)Enum.Parse(typeof(UserDistanceUnit), xelProject.Attribute("DistanceUnit").Value);

                XElement xelSensor = xelProject.Element("Sensor");
                string reference = xelSensor.Attribute("Reference").Value;

                Sensor sensor = this.GetSensorFromDB(reference);
                if (sensor != null)
                {
                    var parameterService = new ParameterService(this, this.UserSettingService, null, this.UnitOfWork, this.TSFparametersService);
                    foreach (var xelParameter in xelSensor.Elements("Parameter"))
                    {
                        // A missing Address attribute or a non-integer value throws here, and the
                        // whole open is abandoned before CurrentProject changes.
                        int parameterAddress = int.Parse(xelParameter.Attribute("Address").Value);
                        Parameter parameter = sensor.Parameter.FirstOrDefault(x => x.Address == parameterAddress);
                        if (parameter != null)
                        {
                            var valueParam = parameterService.GetValueToWriteParameter(xelParameter.Attribute("Value").Value, parameter, sensor.Reference);
                            parameter.Value = valueParam;
                        }
                        else
                        {
                            // One unknown address rejects the whole file rather than skipping that
                            // parameter.
                            throw new BusinessLogicException(string.Format(Translation.BusinessExceptionNoParameterFound, parameterAddress));
                        }
                    }

                    // The project is assigned only after all parameters load, so a failed open
                    // leaves the previous project in place; it must precede SelectSensor, which
                    // writes into CurrentProject.
                    CurrentProject = project;
                    this.SelectSensor(sensor);
                }
                else
                {
                    throw new BusinessLogicException(string.Format(Translation.BusinessExceptionSensorNotFound, reference));
                }
            }
        }

        /// <summary>
        /// Occurs when [project changed].
        /// </summary>
        public event EventHandler<ProjectEventArgs> ProjectChanged;

        /// <summary>
        /// Occurs when [sensor selected].
        /// </summary>
        public event EventHandler<SensorEventArgs> SensorSelected;

        /// <summary>
        /// Selects a sensor.
        /// </summary>
        /// <param name="reference">The reference of the sensor to be selected.</param>
        /// <exception cref="BusinessLogicException">
        /// No project exists
        /// or
        /// Sensor [{0}] not found.
        /// </exception>
        public void SelectSensor(string reference)
        {
            if (CurrentProject == null)
            {
                throw new BusinessLogicException(Translation.BusinessExceptionNoCurrentProject);
            }

            var sensor = this.GetSensorFromDB(reference);
            if (sensor != null)
            {
                this.SelectSensor(sensor);
            }
            else
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionSensorNotFound, reference));
            }
        }

        /// <summary>
        /// Selects the sensor.
        /// </summary>
        /// <param name="sensor">The sensor to be selected.</param>
        private void SelectSensor(Sensor sensor)
        {
            CurrentProject.CurrentSensor = sensor;
            SensorSelected?.Invoke(this, new SensorEventArgs(sensor));
            // Selecting a sensor counts as a clean state, so the flag is cleared after subscribers
            // have handled SensorSelected.
            CurrentProject.HasModification = false;
            if (this.SutBrickService.SutConnect != null)
            {
                this.SutBrickService.SutConnect.SetApplicationCharacteristic(this.SutBrickService.GroupSelectorProduct, this.CurrentProject.FileName, this.SutBrickService.ApplicationProductUsed, sensor.Reference);
            }
        }

        private Sensor GetSensorFromDB(string reference)
        {
            // in order not to add sensor in the entity session
            this.UnitOfWork.SensorRepository.EnableTracking = false;
            Sensor sensor = this.UnitOfWork.SensorRepository.GetByID(reference); // note : option NoTracking doesn't work while a sensor buffer is in memory (global cache).
            this.UnitOfWork.SensorRepository.EnableTracking = true;
            return sensor;
        }

        /// <summary>
        /// Gets the print model.
        /// </summary>
        /// <returns>PrintModel.</returns>
        public PrintModel GetPrintModel()
        {
            List<PrintParameterModel> parametersToPrint = new List<PrintParameterModel>();
            var parameterService = new ParameterService(this, this.UserSettingService, null, UnitOfWork, this.TSFparametersService);
            PrintModel result = new PrintModel();
            this.CheckCurrentProjectAndCurrentSensor();

            result.SensorReference = this.CurrentProject.CurrentSensor.Reference;
            // ReadParameter is called with the fixed address 24, used here as the user field.
            result.UserField = parameterService.ReadParameter(ParameterId.ClientId); //24 is address parameter that contain "user field"
            result.CreationDate = this.CurrentProject.CreationDate;
            result.LastModificationDate = this.CurrentProject.LastModification;
            ////print the parameter firmwareVersion
            result.SensorFirmware = "";
            // Firmware addresses 131, 160 and 199 are tested in turn; when several match, the last
            // one checked wins. The name check avoids taking an unrelated parameter sharing the
            // address.
            if (parameterService.ParameterExists(ParameterId.FirmwareVersion) && parameterService.GetParameter(ParameterId.FirmwareVersion).Name.ToUpper().Contains("FirmwareVersion".ToUpper())) //for XUSA and XUSN (step 2)
            {
                result.SensorFirmware = parameterService.ReadParameter(ParameterId.FirmwareVersion);
            }

            if (parameterService.ParameterExists(ParameterId.FirmwareVersionDualOutput) && parameterService.GetParameter(ParameterId.FirmwareVersionDualOutput).Name.ToUpper().Contains("FirmwareVersion".ToUpper())) // for XUKY
            {
                result.SensorFirmware = parameterService.ReadParameter(ParameterId.FirmwareVersionDualOutput);
            }

            if (parameterService.ParameterExists(ParameterId.FirmwareVersion_WB) && parameterService.GetParameter(ParameterId.FirmwareVersion_WB).Name.ToUpper().Contains("FirmwareVersion".ToUpper()))  //for 02UHA
            {
                result.SensorFirmware = parameterService.ReadParameter(ParameterId.FirmwareVersion_WB);
            }

            if (parameterService.ParameterExists(ParameterId.SerialNumber))
            {
                result.SensorSerialNumber = parameterService.ReadParameter(ParameterId.SerialNumber);  //return if exist, the serial number
            }

            // Parameters are printed in PrintPriority order, with equal priorities ordered by
            // address.
            foreach (Parameter param in this.CurrentProject.CurrentSensor.Parameter.Where(x => x.IsPrintable).OrderBy(x => x.PrintPriority).ThenBy(y => y.Address))
            {
                // On a dual-output sensor whose output 2 is in Complementary mode, output-2 parameters
                // are left out, except address 141 (the output-2 mode), which is always printed.
                if (!this.CurrentProject.CurrentSensor.HasDualOutput || param.Scope != ParameterScope.Output2 || param.Address == ParameterId.SensorMode2 || parameterService.GetCurrentSensorMode2() != SensorDetectionMode2.Complementary)
                {
                    PrintParameterModel currentPrintParameter = new PrintParameterModel();
                    currentPrintParameter.Name = ParameterHelper.GetTranslatedParameterName(param); // get the translated name
                    currentPrintParameter.ConfiguredValue = parameterService.ReadParameter(param.Address);
                    if (param.Unit != ParameterUnit.None)
                    {
                        // Time units get a described value.
                        if (param.Unit == ParameterUnit.Ms || param.Unit == ParameterUnit.TenthOfSecond || param.Unit == ParameterUnit.MicroSecondAsMs || param.Unit == ParameterUnit.MicroSecond)
                        {
                            currentPrintParameter.ConfiguredValue = currentPrintParameter.ConfiguredValue + " (" + parameterService.GetParameterDescriptionUnitValue(param.Unit.ToString(), parameterService.ReadParameter(param.Address)) + ")";
                        }
                        else
                        {
                            currentPrintParameter.ConfiguredValue = currentPrintParameter.ConfiguredValue + " (" + parameterService.GetParameterUnit(param) + ")";
                        }
                    }

                    currentPrintParameter.DefaultValue = parameterService.ReadParameterDefaultValue(param.Address);
                    if (param.Unit != ParameterUnit.None)
                    {
                        if (param.Unit == ParameterUnit.Ms || param.Unit == ParameterUnit.TenthOfSecond || param.Unit == ParameterUnit.MicroSecondAsMs || param.Unit == ParameterUnit.MicroSecond)
                        {
                            currentPrintParameter.DefaultValue = currentPrintParameter.DefaultValue + " (" + parameterService.GetParameterDescriptionUnitValue(param.Unit.ToString(), parameterService.ReadParameterDefaultValue(param.Address)) + ")";
                        }
                        else
                        {
                            currentPrintParameter.DefaultValue = currentPrintParameter.DefaultValue + " (" + parameterService.GetParameterUnit(param) + ")";
                        }
                    }

                    // The comparison uses the raw read strings, before any unit suffix is added to
                    // the displayed values.
                    currentPrintParameter.isDefaultValue = (parameterService.ReadParameter(param.Address) == parameterService.ReadParameterDefaultValue(param.Address));

                    parametersToPrint.Add(currentPrintParameter);
                }
            }

            result.Parameters = parametersToPrint;
            return result;
        }

        /// <summary>
        /// Checks the current project and sensor.
        /// </summary>
        /// <exception cref="BusinessLogicException">
        /// No project exists or no selected sensor.
        /// </exception>
        private void CheckCurrentProjectAndCurrentSensor()
        {
            if (CurrentProject == null)
            {
                throw new BusinessLogicException(Translation.BusinessExceptionNoCurrentProject);
            }

            if (CurrentProject.CurrentSensor == null)
            {
                throw new BusinessLogicException(Translation.BusinessExceptionNoSelectSensor);
            }
        }

        /// <summary>
        /// Checks the conditions for sensor communication.
        /// </summary>
        /// <exception cref="BusinessLogicException">
        /// No connected sensor.
        /// or Current sensor doesn't match with the connected one.
        /// or Communication already in progress.
        /// </exception>
        private void CheckConditionsForSensorCommunication()
        {
            string currentReference = CommunicationService.GetReferenceSensor();
            CheckCommunicationReady(currentReference);
            // The connected sensor must have the same reference as the selected one, or parameters
            // would be exchanged with the wrong product.
            if (CurrentProject.CurrentSensor.Reference != currentReference)
            {
                throw new BusinessLogicException(Translation.BusinessExceptionCurrentSensorNotMatchConnectedOne);
            }

            if (CommunicationService.CurrentState != CommunicationState.None)
            {
                throw new BusinessLogicException(Translation.BusinessExceptionCommunicationAlreadyInProgress);
            }
        }

        /// <summary>
        /// Checks the communication ready when reference of sensor is not null.
        /// </summary>
        /// <param name="currentReference">The current reference.</param>
        /// <exception cref="CommunicationException">Communication not available for the connected sensor.</exception>
        public void CheckCommunicationReady(string currentReference)
        {
            if (string.IsNullOrEmpty(currentReference))
            {
                throw new CommunicationException(Translation.BusinessExceptionNoConnectedSensor);
            }
        }

        /// <summary>
        /// Gets the sensor reference parameter.
        /// </summary>
        private Parameter GetSensorReferenceParameter()
        {
            return CurrentProject.CurrentSensor.Parameter.First(x => x.Address == ParameterId.SensorReference);
        }

        /// <summary>
        /// Downloads the selected sensor parameter.
        /// </summary>
        /// <exception cref="BusinessLogicException">No project exists
        /// or No selected sensor
        /// or No connected sensor
        /// or Current sensor doesn't match with the connected one
        /// or Communication already in progress
        /// </exception>
        /// <exception cref="CommunicationException">
        /// </exception>
        public void DownloadCurrentSensorParameter()
        {
            this.CheckCurrentProjectAndCurrentSensor();

            this.CheckConditionsForSensorCommunication();

            this.DownloadSensorParameterAndSelectIt(CurrentProject.CurrentSensor);
        }

        private void DownloadSensorParameterAndSelectIt(Sensor sensor)
        {
            // The download fills the Value of the given parameters in place, so the check below
            // reads the reply from this same sensor.
            CommunicationService.DownloadParameter(sensor.Parameter.Where(x => x.InMemory));

            Parameter parameter = sensor.Parameter.Where(unParam => unParam.Address == ParameterId.UploadOnGoing).FirstOrDefault();
            // Address 126 holds the reply code; anything but "0", or no such parameter, is a failed exchange.
            if (parameter == null || parameter.Value != "0")
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionSensorReply, sensor.Reference));
            }

            this.SelectSensor(sensor);
        }

        /// <summary>
        /// Uploads the current sensor parameter.
        /// </summary>
        /// <exception cref="BusinessLogicException">No project exists
        /// or No selected sensor
        /// or No connected sensor
        /// or Current sensor doesn't match with the connected one
        /// or Communication already in progress
        /// or Parameters not valid.
        /// </exception>
        /// <exception cref="CommunicationException">
        /// </exception>
        public void UploadCurrentSensorParameter()
        {
            this.CheckCurrentProjectAndCurrentSensor();

            this.CheckConditionsForSensorCommunication();

            // before checking and uploading, cascade write common parameters, as the save does
            cascadingWriteCommonParameters();
            // verify current parameter values
            var msgProblem = this.CheckCurrentParametersValidity();
            if (msgProblem.Length == 0)
            {
                CommunicationService.UploadParameter(CurrentProject.CurrentSensor.Parameter.Where(x => x.InMemory));
            }
            else
            {
                throw new BusinessLogicException(msgProblem.ToString());
            }
        }

        /// <summary>
        /// Cascadings the write common parameters.
        /// </summary>
        private void cascadingWriteCommonParameters()
        {
            // old ChangeProductVersion, for each parameter having several hardware address
            foreach (var oneParam in CurrentProject.CurrentSensor.Parameter.Where(x => x.HardwareAddress.Count() > 1))
            {
                //for every other hardware addresses, update the value
                foreach (int adress in oneParam.HardwareAddress.Skip(1))
                {
                    Parameter param = CurrentProject.CurrentSensor.Parameter.FirstOrDefault(x => x.HardwareAddress.First() == adress);
                    if (param != null)
                    {
                        param.Value = oneParam.Value;
                    }
                }
            }
        }

        /// <summary>
        /// for the moment, providing a string variable instead of BusinessLogicException because of the old OnlineValidateParameters.
        /// </summary>
        /// <returns>the problems found, empty when all parameters are valid</returns>
        private StringBuilder CheckCurrentParametersValidity()
        {
            ParameterService paramService = new ParameterService(this, this.UserSettingService, null, this.UnitOfWork, this.TSFparametersService);
            StringBuilder msgProblem = new StringBuilder();
            // verify current parameter values
            foreach (Parameter param in this.CurrentProject.CurrentSensor.Parameter.Where(x => x.Address != ParameterId.FirmwareVersion && x.Address != ParameterId.FirmwareVersionDualOutput && x.Address != ParameterId.FirmwareVersion_WB && x.Address != ParameterId.SerialNumber))
            {
                var readParam = paramService.ReadParameter(param.Address);
                var validationResult = paramService.ValidateParameterValue(param.Address, readParam);
                if (!validationResult.IsValid)
                {
                    foreach (string error in validationResult.Errors)
                    {
                        msgProblem.AppendLine(string.Format("{0} : {1}", ParameterHelper.GetTranslatedParameterName(param), error));
                    }
                }
            }

            return msgProblem;
        }

        /// <summary>
        /// Autodetects the sensor.
        /// </summary>
        /// <exception cref="BusinessLogicException">Sensor not found or not active</exception>
        /// <exception cref="CommunicationException">No connected sensor
        /// No parameter found in memory.
        /// No value for one parameter read back from memory.</exception>
        public void AutoDetectSensor()
        {
            string currentReference = CommunicationService.GetReferenceSensor();
            CheckCommunicationReady(currentReference);

            Sensor sensor = GetSensorFromDB(currentReference);
            if (sensor != null)
            {
                // Inactive sensors are rejected even when they exist in the database.
                if (sensor.IsActive)
                {
                    DownloadSensorParameterAndSelectIt(sensor);
                }
                else
                {
                    throw new BusinessLogicException(string.Format(Translation.BusinessExceptionSensorNotActiveVisible, currentReference));
                }
            }
            else
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionSensorNotFound, currentReference));
            }
        }

        /// <summary>
        /// Checks the remote and current parameters.
        /// </summary>
        /// <returns>True if parameters are equal</returns>
        /// <exception>
        /// No project exists
        /// or SelectedSensorNotAvailable :No selected sensor
        /// or No connected sensor
        /// or Current sensor doesn't match with the connected one
        /// or Communication already in progress
        /// </exception>
        public bool CheckRemoteAndCurrentParameters()
        {
            bool paramsEqual = true;
            this.CheckCurrentProjectAndCurrentSensor();

            this.CheckConditionsForSensorCommunication();

            // Get parameters from sensor
            List<Parameter> sensorParams = new List<Parameter>();
            // Clones receive the sensor values, so the project's own values stay untouched for
            // comparison.
            CurrentProject.CurrentSensor.Parameter.Where(x => x.InMemory).ToList().ForEach(x => sensorParams.Add(x.Clone() as Parameter));
            CommunicationService.DownloadParameter(sensorParams);

            // Check reply
            Parameter parameter = sensorParams.First(x => x.Address == ParameterId.UploadOnGoing); //126 is the parameter 'Alvatro Reply'
            if (parameter.Value != "0")
            {
                throw new BusinessLogicException(string.Format(Translation.BusinessExceptionSensorReply, CurrentProject.CurrentSensor.Reference));
            }

            // Compare parameters
            foreach (Parameter param in this.CurrentProject.CurrentSensor.Parameter.Where(x => x.InMemory))
            {
                string currentValue = param.Value;
                // An unset value falls back to the default; with neither set, the string stays
                // null and the parameter is skipped.
                if (currentValue == null)
                {
                    if (param.DefaultValue.HasValue)
                    {
                        currentValue = param.DefaultValue.ToString();
                    }
                }

                string remoteValue = sensorParams.First(x => x.Address == param.Address).Value;

                // Empty values on either side count as equal; only two differing non-empty values
                // make the result false.
                if (!string.IsNullOrEmpty(currentValue) && !string.IsNullOrEmpty(remoteValue) && currentValue != remoteValue)
                {
                    paramsEqual = false;
                    break;
                }
            }

            return paramsEqual;
        }
        #endregion
    }
}
