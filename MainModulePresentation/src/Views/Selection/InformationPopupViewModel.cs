/*
 * Backs a popup that shows one sensor's details and lets the user pick that sensor for the current
 * project. The constructor fills every displayed field once, from the Sensor passed in and from
 * parameter values read through the parameter service. Each field setter raises a change
 * notification only when the value actually changes. The select command closes the popup, asks
 * whether to save unsaved project changes, and then hands the sensor reference to the project
 * service. The datasheet command opens the URL that the constructor built from the configured
 * template.
 */
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using MainModulePresentation.Views.Selection;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.Views.Selection
{
    /// <summary>
    /// Holds only display strings, which are fixed at construction, plus the two commands; it does
    /// not track later changes to the Sensor.
    /// </summary>
    [CLSCompliant(false)]
    public class InformationPopupViewModel : PopupViewModelBase
    {
        #region properties
        private string sensorDesign;
        /// <summary>
        /// The event args are static, so each property's args are built once per type and reused
        /// for every instance and every notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs nameEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.SensorDesign);
        /// <summary>
        /// Gets or sets the name displayed.
        /// </summary>
        public string SensorDesign
        {
            get
            {
                return sensorDesign;
            }
            set
            {
                // Returns early when the value is unchanged, so assigning the same string again
                // raises no PropertyChanged event.
                if (sensorDesign == value)
                {
                    return;
                }
                sensorDesign = value;
                NotifyPropertyChanged(nameEventArgs);
            }
        }

        private string reference;
        private static readonly PropertyChangedEventArgs referenceEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Reference);
        /// <summary>
        /// Gets or sets the reference displayed.
        /// </summary>
        public string Reference
        {
            get
            {
                return reference;
            }
            set
            {
                if (reference == value)
                {
                    return;
                }
                reference = value;
                NotifyPropertyChanged(referenceEventArgs);
            }
        }

        private string deadband;
        private static readonly PropertyChangedEventArgs deadbandEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Deadband);
        /// <summary>
        /// Gets or sets the deadband displayed.
        /// </summary>
        public string Deadband
        {
            get
            {
                return deadband;
            }
            set
            {
                if (deadband == value)
                {
                    return;
                }
                deadband = value;
                NotifyPropertyChanged(deadbandEventArgs);
            }
        }

        private string range;
        private static readonly PropertyChangedEventArgs rangeEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Range);
        /// <summary>
        /// Gets or sets the range displayed.
        /// </summary>
        public string Range
        {
            get
            {
                return range;
            }
            set
            {
                if (range == value)
                {
                    return;
                }
                range = value;
                NotifyPropertyChanged(rangeEventArgs);
            }
        }

        private string connection;
        private static readonly PropertyChangedEventArgs connectionEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Connection);
        /// <summary>
        /// Gets or sets the connection displayed.
        /// </summary>
        public string Connection
        {
            get
            {
                return connection;
            }
            set
            {
                if (connection == value)
                {
                    return;
                }
                connection = value;
                NotifyPropertyChanged(connectionEventArgs);
            }
        }

        private string sensingDistance;
        /// <summary>
        /// Despite its name, these args carry the SensingDistance property, and they are the ones
        /// that property's setter raises.
        /// </summary>
        private static readonly PropertyChangedEventArgs lengthEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.SensingDistance);
        /// <summary>
        /// Gets or sets the sensing distance displayed.
        /// </summary>
        public string SensingDistance
        {
            get
            {
                return sensingDistance;
            }
            set
            {
                if (sensingDistance == value)
                {
                    return;
                }
                sensingDistance = value;
                NotifyPropertyChanged(lengthEventArgs);
            }
        }

        private string diameter;
        private static readonly PropertyChangedEventArgs diameterEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Diameter);
        /// <summary>
        /// Gets or sets the diameter displayed.
        /// </summary>
        public string Diameter
        {
            get
            {
                return diameter;
            }
            set
            {
                if (diameter == value)
                {
                    return;
                }
                diameter = value;
                NotifyPropertyChanged(diameterEventArgs);
            }
        }

        /// <summary>
        /// The label properties hold caption text, and the matching unlabelled properties hold the
        /// values; the constructor's output-count switch chooses between singular and numbered
        /// captions.
        /// </summary>
        private string labelOutput1SignalType;
        private static readonly PropertyChangedEventArgs labelOutput1SignalTypeEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.LabelOutput1SignalType);
        /// <summary>
        /// Gets or sets the label for the output signal type.
        /// </summary>
        public string LabelOutput1SignalType
        {
            get
            {
                return labelOutput1SignalType;
            }
            set
            {
                if (labelOutput1SignalType == value)
                {
                    return;
                }
                labelOutput1SignalType = value;
                NotifyPropertyChanged(labelOutput1SignalTypeEventArgs);
            }
        }

        private string output1SignalType;
        private static readonly PropertyChangedEventArgs output1SignalTypeEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Output1SignalType);
        /// <summary>
        /// Gets or sets the output signal type displayed.
        /// </summary>
        public string Output1SignalType
        {
            get
            {
                return output1SignalType;
            }
            set
            {
                if (output1SignalType == value)
                {
                    return;
                }
                output1SignalType = value;
                NotifyPropertyChanged(output1SignalTypeEventArgs);
            }
        }

        private string labelOutput2SignalType;
        private static readonly PropertyChangedEventArgs labelOutput2SignalTypeEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.LabelOutput2SignalType);
        /// <summary>
        /// Gets or sets the label for the output signal type.
        /// </summary>
        public string LabelOutput2SignalType
        {
            get
            {
                return labelOutput2SignalType;
            }
            set
            {
                if (labelOutput2SignalType == value)
                {
                    return;
                }
                labelOutput2SignalType = value;
                NotifyPropertyChanged(labelOutput2SignalTypeEventArgs);
            }
        }

        private string output2SignalType;
        private static readonly PropertyChangedEventArgs output2SignalTypeEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Output2SignalType);
        /// <summary>
        /// Gets or sets the output signal type displayed.
        /// </summary>
        public string Output2SignalType
        {
            get
            {
                return output2SignalType;
            }
            set
            {
                if (output2SignalType == value)
                {
                    return;
                }
                output2SignalType = value;
                NotifyPropertyChanged(output2SignalTypeEventArgs);
            }
        }

        private string labelOutput1Function;
        private static readonly PropertyChangedEventArgs labelOutput1FunctionEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.LabelOutput1Function);
        /// <summary>
        /// Gets or sets the label of the output function displayed.
        /// </summary>
        public string LabelOutput1Function
        {
            get
            {
                return labelOutput1Function;
            }
            set
            {
                if (labelOutput1Function == value)
                {
                    return;
                }
                labelOutput1Function = value;
                NotifyPropertyChanged(labelOutput1FunctionEventArgs);
            }
        }

        private string output1Function;
        private static readonly PropertyChangedEventArgs output1FunctionEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Output1Function);
        /// <summary>
        /// Gets or sets the output function displayed.
        /// </summary>
        public string Output1Function
        {
            get
            {
                return output1Function;
            }
            set
            {
                if (output1Function == value)
                {
                    return;
                }
                output1Function = value;
                NotifyPropertyChanged(output1FunctionEventArgs);
            }
        }

        private string labelOutput2Function;
        private static readonly PropertyChangedEventArgs labelOutput2FunctionEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.LabelOutput2Function);
        /// <summary>
        /// Gets or sets the label of the output function displayed.
        /// </summary>
        public string LabelOutput2Function
        {
            get
            {
                return labelOutput2Function;
            }
            set
            {
                if (labelOutput2Function == value)
                {
                    return;
                }
                labelOutput2Function = value;
                NotifyPropertyChanged(labelOutput2FunctionEventArgs);
            }
        }

        private string output2Function;
        private static readonly PropertyChangedEventArgs output2FunctionEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Output2Function);
        /// <summary>
        /// Gets or sets the output function displayed.
        /// </summary>
        public string Output2Function
        {
            get
            {
                return output2Function;
            }
            set
            {
                if (output2Function == value)
                {
                    return;
                }
                output2Function = value;
                NotifyPropertyChanged(output2FunctionEventArgs);
            }
        }

        private string material;
        private static readonly PropertyChangedEventArgs materialEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.Material);
        /// <summary>
        /// Gets or sets the material displayed.
        /// </summary>
        public string Material
        {
            get
            {
                return material;
            }
            set
            {
                if (material == value)
                {
                    return;
                }
                material = value;
                NotifyPropertyChanged(materialEventArgs);
            }
        }

        private string datasheetUrl;
        private static readonly PropertyChangedEventArgs datasheetUrlEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.DatasheetUrl);
        /// <summary>
        /// Gets or sets the datasheet URL.
        /// </summary>
        public string DatasheetUrl
        {
            get
            {
                return datasheetUrl;
            }
            set
            {
                if (datasheetUrl == value)
                {
                    return;
                }
                datasheetUrl = value;
                NotifyPropertyChanged(datasheetUrlEventArgs);
            }
        }

        /// <summary>
        /// The sensor shown by the popup; ExecuteSelectSensorCommand later passes its Reference to
        /// the project service.
        /// </summary>
        private Sensor currentSensor { get; set; }

        private IProjectService projectService { get; set; }

        private IParameterService paramService { get; set; }

        private SimpleCommand<object, object> selectSensorCommand;
        /// <summary>
        /// Gets the select sensor command.
        /// </summary>
        public SimpleCommand<object, object> SelectSensorCommand
        {
            get
            {
                return selectSensorCommand;
            }
        }

        /// <summary>
        /// Always true, so the select command is never disabled by this view model.
        /// </summary>
        private bool CanExecuteSelectSensorCommand
        {
            get
            {
                return true;
            }
        }

        private SimpleCommand<object, object> datasheetCommand;
        /// <summary>
        /// Gets the datasheet command.
        /// </summary>
        public SimpleCommand<object, object> DatasheetCommand
        {
            get
            {
                return datasheetCommand;
            }
        }

        /// <summary>
        /// Always true, so the datasheet button is never disabled by this view model.
        /// </summary>
        private bool CanExecuteDatasheetCommand
        {
            get
            {
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Reads everything up front; displayedSensor and its Design, Diameter, SensingDistance and
        /// Material members are dereferenced directly, so none of them may be null. Outputs must
        /// hold at least one element, because ElementAt(0) is read whatever the count.
        /// </summary>
        public InformationPopupViewModel(IMessageBoxService msgBoxService, IProjectService projectService, IParameterService paramService, Sensor displayedSensor, IConfigurationProvider configuration, ILogService logService) : base(msgBoxService, logService)
        {
            currentSensor = displayedSensor;
            this.projectService = projectService;
            this.paramService = paramService;

            // Both commands ignore their parameter; each can-execute lambda defers to a property
            // that always returns true.
            selectSensorCommand = new SimpleCommand<object, object>(x => CanExecuteSelectSensorCommand, x => ExecuteSelectSensorCommand());
            datasheetCommand = new SimpleCommand<object, object>(x => CanExecuteDatasheetCommand, x => ExecuteDatasheetCommand());

            this.Reference = displayedSensor.Reference;
            // Deadband and Range are not taken from the Sensor object; they are read by sensor
            // reference and parameter id through the parameter service.
            this.Deadband = paramService.ReadParameterFromDB(displayedSensor.Reference, ParameterId.Deadband);
            this.Range = paramService.ReadParameterFromDB(displayedSensor.Reference, ParameterId.Range);
            this.SensorDesign = displayedSensor.Design.TranslatedName;
            this.Connection = displayedSensor.ElectricalConnection;
            this.Diameter = displayedSensor.Diameter.TranslatedName;
            this.SensingDistance = displayedSensor.SensingDistance.TranslatedName;

            // Only counts 1 and 2 are handled; any other count leaves all four output labels null
            // and LblOutput2Visibility at false.
            switch (displayedSensor.Outputs.Count)
            {
                // A single output uses the unnumbered captions and hides the second output's
                // labels.
                case 1:
                    this.LabelOutput1SignalType = Translation.SelectionOutputSignalTypeLbl;
                    this.LabelOutput1Function = Translation.SelectionOutputFunctionLbl;
                    this.LblOutput2Visibility = false;
                    break;

                case 2:
                    // The format strings take a suffix, so with two outputs the first captions are
                    // filled with "#1" and the second with "#2".
                    this.LabelOutput1SignalType = string.Format(Translation.OutputsSignalTypeLbl, "#1");
                    this.LabelOutput1Function = string.Format(Translation.OutputsFunctionLbl, "#1");
                    this.LblOutput2Visibility = true;
                    this.LabelOutput2SignalType = string.Format(Translation.OutputsSignalTypeLbl, "#2");
                    this.LabelOutput2Function = string.Format(Translation.OutputsFunctionLbl, "#2");
                    break;
            }

            // Reused for both outputs: it holds the bracketed output name that is appended to the
            // discrete caption.
            var thirdPartOfTranslationKey = string.Empty;

            // A discrete output shows the discrete caption followed by its TranslatedName in
            // brackets; for example, a name "X" gives SharedDiscreteSensor + " (X)".
            if (displayedSensor.Outputs.ElementAt(0) is DiscreteOutput)
            {
                thirdPartOfTranslationKey = string.Format(" ({0})", displayedSensor.Outputs.ElementAt(0).TranslatedName);
                this.Output1SignalType = Translation.SharedDiscreteSensor + thirdPartOfTranslationKey;

            }
            else if (displayedSensor.Outputs.ElementAt(0) is AnalogOutput)
            {
                // Analog outputs get the plain analog caption with no name suffix; an output of
                // any other type leaves Output1SignalType null.
                this.Output1SignalType = Translation.SharedAnalogSensor;
            }

            // The second output is read only when HasDualOutput is true; this flag, not the count
            // switch above, decides whether ElementAt(1) is accessed.
            if (displayedSensor.HasDualOutput)
            {
                if (displayedSensor.Outputs.ElementAt(1) is DiscreteOutput)
                {
                    thirdPartOfTranslationKey = string.Format(" ({0})", displayedSensor.Outputs.ElementAt(1).TranslatedName);
                    this.Output2SignalType = Translation.SharedDiscreteSensor + thirdPartOfTranslationKey;
                }
                else if (displayedSensor.Outputs.ElementAt(1) is AnalogOutput)
                {
                    this.Output2SignalType = Translation.SharedAnalogSensor;
                }
            }


            // The output function is copied as is from the output, with no translation.
            this.Output1Function = displayedSensor.Outputs.ElementAt(0).OutputFunction;

            if (displayedSensor.HasDualOutput)
            {
                this.Output2Function = displayedSensor.Outputs.ElementAt(1).OutputFunction;
            }

            // The reference field was set earlier, so the configured DataSheetUrl format string
            // gets the sensor reference as its {0} argument.
            this.Material = displayedSensor.Material.TranslatedName;
            //Construction of the URL for the button
            this.DatasheetUrl = string.Format(configuration.DataSheetUrl, this.reference);

            // The popup title is the sensor reference.
            this.Title = this.Reference;
        }

        #region command

        /// <summary>
        /// The popup is closed first. A save prompt appears only when a project exists, has a
        /// current sensor and has unsaved modifications; otherwise userChoice stays No and the
        /// sensor is selected with no save.
        /// </summary>
        private void ExecuteSelectSensorCommand()
        {
            try
            {
                this.CloseActivePopUpCommand.Execute(this);
                // Defaults to No, so skipping the prompt leads straight to selection without a
                // save.
                var userChoice = CustomDialogResults.No;
                //check if project has a current sensor and if the project has been modified
                if (projectService.CurrentProject != null
                    && projectService.CurrentProject.CurrentSensor != null
                     && projectService.CurrentProject.HasModification)
                {
                    // The deactivated-command flag is cleared while the modal Yes/No/Cancel box is
                    // open and set again after it closes.
                    CanExecuteDeactivatedCommand = false;
                    CanExecuteDeactivatedCommand = false;
                    userChoice = MessageBoxService.ShowYesNoCancel(Translation.SelectionDataLossWarning, CustomDialogIcons.Warning);
                    CanExecuteDeactivatedCommand = true;
                    CanExecuteDeactivatedCommand = true;
                }

                // Yes first broadcasts a save request through the mediator and then still falls
                // through to the selection below.
                if (userChoice == CustomDialogResults.Yes)
                {
                    //Project has been modified : Saving it
                    Mediator.Instance.NotifyColleagues<object>("EXECUTE_SAVE_FILE", null);
                }
                // Yes and No both go on to select the sensor; Cancel or None leave the project
                // unchanged.
                if (userChoice != CustomDialogResults.Cancel && userChoice != CustomDialogResults.None)
                {
                    // Selection goes by reference string, not by passing the Sensor object.
                    projectService.SelectSensor(currentSensor.Reference);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from the save broadcast or the selection, is logged
                // and then passed to the base class's exception handling instead of being
                // rethrown.
                Logger.Error(2, "SelectSensorCommand Error", null, ex);
                this.TreatException(ex);
            }
        }

        private void ExecuteDatasheetCommand()
        {
            // Starts whatever process the system associates with the DatasheetUrl string built in
            // the constructor.
            Process.Start(new ProcessStartInfo(this.DatasheetUrl));
        }
        #endregion

        #region visibility
        private bool lblOutput2Visibility;
        private static readonly PropertyChangedEventArgs lblOutput2VisibilityEventArgs =
            ObservableHelper.CreateArgs<InformationPopupViewModel>(x => x.LblOutput2Visibility);
        /// <summary>
        /// Bound to show the second output's labels; the constructor sets it to true only when the
        /// sensor has exactly two outputs.
        /// </summary>
        public bool LblOutput2Visibility
        {
            get
            {
                return lblOutput2Visibility;
            }
            set
            {
                if (lblOutput2Visibility == value)
                {
                    return;
                }
                lblOutput2Visibility = value;
                NotifyPropertyChanged(lblOutput2VisibilityEventArgs);
            }
        }
        #endregion
    }
}
