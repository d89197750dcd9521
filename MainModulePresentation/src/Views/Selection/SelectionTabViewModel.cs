/*
 * Backs a sensor-selection tab that narrows the visible sensors by a reference search or by seven
 * criteria: design, diameter, material, sensing distance, output signal type, output type and
 * output function. Setting a criterion saves the previous value and queues SearchByCriteria on the
 * UI dispatcher, which reruns the search, rebuilds the sensor list and rebuilds every criteria
 * list from the results. In each rebuilt list a lone real value is preselected, and a clear item
 * with Id -1 is put at index 0. The reference search goes through SearchByReference, and empty
 * text falls back to InitData, which reloads every visible sensor. Picking a sensor asks about
 * unsaved changes, passes the reference to the project service and then clears the pick again.
 * Commands cover reset, searching on the Enter key, auto-detection over the communication session
 * and a reference-name popup.
 */
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using MainModulePresentation.Views.ChangeRefName;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using Cinch;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.Views.Selection
{
    /// <summary>
    /// Receives its message box, project and communication services through TabViewModelBase, and
    /// keeps the search, popup, settings and device services itself.
    /// </summary>
    [System.CLSCompliant(false)]
    public class SelectionTabViewModel : TabViewModelBase
    {
        #region properties

        /// <summary>
        /// Supplies every visible sensor, the reference and criteria searches, and for each
        /// criterion the values found among a given set of sensors.
        /// </summary>
        private ISensorSearchService SensorSearch { get; set; }

        /// <summary>
        /// Handed to each SensorItemViewModel it creates, and used to open the reference-name
        /// popup.
        /// </summary>
        private IPopupService PopupService { get; set; }

        /// <summary>
        /// Only passed on to each SensorItemViewModel this class creates.
        /// </summary>
        private IParameterService ParamService { get; set; }

        /// <summary>
        /// Its CurrentState decides whether auto-detect and the reference-name command can run, and
        /// it is passed into the popup's view model.
        /// </summary>
        private ICommunicationService CommunicationService { get; set; }

        /// <summary>
        /// Only passed on to each SensorItemViewModel this class creates.
        /// </summary>
        private IConfigurationProvider Configuration { get; set; }

        /// <summary>
        /// Opens the connection for auto-detect, and is disconnected when auto-detect or the
        /// reference-name command throws.
        /// </summary>
        private IComSessionService ComSessionService { get; set; }

        /// <summary>
        /// Raises the language-change event, provides the culture applied afterwards and reads the
        /// registry value that controls the reference-name button.
        /// </summary>
        private IUserSettingService UserSettingService { get; set; }

        /// <summary>
        /// When its SutConnect is present, the auto-download product counter is raised by one on
        /// each auto-detect that connects.
        /// </summary>
        private ISutBrickService SutBrickService { get; set; }

        /// <summary>
        /// Writes the status entry during auto-detect and is given to each sensor item and to the
        /// popup's view model.
        /// </summary>
        private ILogService LogService { get; set; }

        #endregion

        /// <summary>
        /// Stores the services, subscribes to language changes and builds the four commands, then
        /// sets the tab defaults. InitData runs last and synchronously, so every list is filled
        /// when the constructor returns.
        /// </summary>
        public SelectionTabViewModel(IMessageBoxService msgBoxService, ISensorSearchService sensorSearchService, IPopupService popupService, IProjectService projectService, IParameterService paramService, ICommunicationService comService, IConfigurationProvider configuration, IComSessionService comSessionService, IUserSettingService userSettingService, ILogService logService, ISutBrickService sutBrickService) : base(msgBoxService, projectService, comService, logService)
        {
            SensorSearch = sensorSearchService;
            PopupService = popupService;
            ParamService = paramService;
            CommunicationService = comService;
            UserSettingService = userSettingService;
            Configuration = configuration;
            ComSessionService = comSessionService;
            SutBrickService = sutBrickService;
            LogService = logService;
            // Language changes rebuild the criteria lists so their translated names and clear
            // labels follow the new language.
            UserSettingService.ApplicationLanguageChanged += OnApplicationLanguageChanged;
            // Each command reads its CanExecute property afresh through a lambda and ignores the
            // command parameter.
            resetSearchCommand = new SimpleCommand<object, object>(
                    x => CanExecuteResetSearchCommand,
                    x => ExecuteResetSearchCommand());

            // Takes the raw event arguments so the handler can tell which key was pressed.
            validateSearchCommand = new SimpleCommand<object, EventToCommandArgs>(
                    x => CanExecuteValidateSearchCommand,
                    ExecuteValidateSearchCommand);

            autoDetectCommand = new SimpleCommand<object, object>(
                    x => CanExecuteAutoDetectCommand,
                    x => ExecuteAutoDetectCommand());
            changeRefNameCommand = new SimpleCommand<object, object>(
                x => CanExecuteChangeRefNameCommand,
                x => ExecuteChangeRefNameCommand());

            HelpPage = "1_sensor_selection";
            IsSelected = true;
            IsEnabled = true;
            // Mosaic display starts on and ListDisplay keeps its default of false.
            MozaicDisplay = true;
            // The button is shown only when the value read from the registry equals this exact
            // string; == on strings is an ordinal, case-sensitive comparison, and any other value,
            // null included, hides it.
            if (UserSettingService.ReadChangeRefNameKeyFromRegistery() == "@KeY@")
            {
                IsChangeRefNameVisible = true;
            }
            else
            {
                IsChangeRefNameVisible = false;
            }


            // Criteria fields are written directly in InitData, so loading the data queues no
            // criteria search.
            InitData();
        }

        /// <summary>
        /// Applies the new culture to the thread that raised the event, rebuilds the criteria lists
        /// from the sensors now listed, then puts back the user's choices.
        /// </summary>
        private void OnApplicationLanguageChanged(object sender, ApplicationLanguageArgs e)
        {
            Thread.CurrentThread.CurrentCulture = UserSettingService.CultureALVATRO;
            Thread.CurrentThread.CurrentUICulture = UserSettingService.CultureALVATRO;
            // Runs before the choices are captured, so a value preselected here because only one
            // remains is the value that gets restored.
            UpdateCriteriaLists(SensorList.Select(x => x.Sensor));

            //Restore the user selection
            var restoreDesign = CurrentDesign;
            var restoreDiameter = CurrentDiameter;
            var restoreMaterial = CurrentMaterial;
            var restoreOutputSignalType = CurrentOutputSignalType;
            var restoreOutputType = CurrentOutputType;
            var restoreOutputFunction = CurrentOutputFunction;
            var restoreSensingDistance = CurrentSensingDistance;
            // The fields are cleared directly so no search is queued. Bindings first see null,
            // which makes putting back the same objects below a real change for them.
            currentDesign = null;
            currentDiameter = null;
            currentMaterial = null;
            currentOutputSignalType = null;
            currentOutputType = null;
            currentOutputFunction = null;
            sensingDistance = null;
            NotifyPropertyChanged(currentDesignEventArgs);
            NotifyPropertyChanged(currentDiameterEventArgs);
            NotifyPropertyChanged(currentMaterialEventArgs);
            NotifyPropertyChanged(currentOutputSignalTypeEventArgs);
            NotifyPropertyChanged(sensingDistanceEventArgs);
            NotifyPropertyChanged(currentOutputTypeEventArgs);
            NotifyPropertyChanged(currentOutputFunctionEventArgs);

            // The design, diameter, material and distance setters go on even for null and each
            // queue a search. Signal type skips null when already null, and output type and
            // function ignore null, so up to seven searches can be queued here.
            CurrentDesign = restoreDesign;
            CurrentDiameter = restoreDiameter;
            CurrentMaterial = restoreMaterial;
            CurrentOutputSignalType = restoreOutputSignalType;
            CurrentOutputType = restoreOutputType;
            CurrentOutputFunction = restoreOutputFunction;
            CurrentSensingDistance = restoreSensingDistance;
        }

        /// <summary>
        /// Reloads every visible sensor and clears the criteria and both reference values, then
        /// rebuilds the criteria and reference lists. The sensor list is updated synchronously
        /// because UpdateReferenceList reads SensorList right after. The criteria are cleared
        /// before UpdateCriteriaLists so its preselections are not wiped.
        /// </summary>
        private void InitData()
        {
            var sensors = SensorSearch.GetAllVisibleSensors();
            UpdateSensorList(sensors, false);
            ResetCriterias();
            // Both reference fields are cleared without their setters, so no reference search is
            // queued.
            referenceSearchText = null;
            NotifyPropertyChanged(referenceSearchTextEventArgs);
            referenceSearch = null;
            NotifyPropertyChanged(referenceSearchEventArgs);
            UpdateCriteriaLists(sensors);
            UpdateReferenceList();
        }

        /// <summary>
        /// Writes the backing fields, not the properties, so no search is queued and the last*
        /// values stay as they were; each notification tells the bindings the choice is gone.
        /// </summary>
        private void ResetCriterias()
        {
            currentDesign = null;
            NotifyPropertyChanged(currentDesignEventArgs);
            currentDiameter = null;
            NotifyPropertyChanged(currentDiameterEventArgs);
            currentMaterial = null;
            NotifyPropertyChanged(currentMaterialEventArgs);
            currentOutputSignalType = null;
            NotifyPropertyChanged(currentOutputSignalTypeEventArgs);
            sensingDistance = null;
            NotifyPropertyChanged(sensingDistanceEventArgs);
            currentOutputType = null;
            NotifyPropertyChanged(currentOutputTypeEventArgs);
            currentOutputFunction = null;
            NotifyPropertyChanged(currentOutputFunctionEventArgs);
        }

        #region Properties

        #region MozaicDisplay

        /// <summary>
        /// Not tied to ListDisplay in this class; setting one does not clear the other.
        /// </summary>
        private bool mozaicDisplay;

        /// <summary>
        /// The arguments are built once from a property expression and shared by all instances, so
        /// notifying allocates nothing and no property name is written as text.
        /// </summary>
        private static readonly PropertyChangedEventArgs mozaicDisplayEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.MozaicDisplay);

        public bool MozaicDisplay
        {
            get { return mozaicDisplay; }
            set
            {
                if (mozaicDisplay == value)
                {
                    return;
                }
                mozaicDisplay = value;
                NotifyPropertyChanged(mozaicDisplayEventArgs);
            }
        }

        #endregion

        #region listDisplay

        private bool listDisplay;

        private static readonly PropertyChangedEventArgs listDisplayEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.ListDisplay);

        public bool ListDisplay
        {
            get { return listDisplay; }
            set
            {
                if (listDisplay == value)
                {
                    return;
                }
                listDisplay = value;
                NotifyPropertyChanged(listDisplayEventArgs);
            }
        }

        #endregion

        #region SensorList

        private DispatcherNotifiedObservableCollection<SensorItemViewModel> sensorList = new DispatcherNotifiedObservableCollection<SensorItemViewModel>();

        private static PropertyChangedEventArgs sensorListChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.SensorList);

        /// <summary>
        /// The setter has no equality check, so every assignment notifies. The value must not be
        /// null, because Count is read right after it is stored.
        /// </summary>
        public DispatcherNotifiedObservableCollection<SensorItemViewModel> SensorList
        {
            get { return sensorList; }
            set
            {
                sensorList = value;
                NotifyPropertyChanged(sensorListChangeArgs);
                HasSensorLists = sensorList.Count > 0;
            }
        }
        #endregion

        #region HasSensorLists

        private bool hasSensorLists = false;

        private static readonly PropertyChangedEventArgs hasSensorListsChangeArgs
            = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.HasSensorLists);

        /// <summary>
        /// Notifies on every assignment, even when the value is unchanged.
        /// </summary>
        public bool HasSensorLists
        {
            get { return hasSensorLists; }
            set
            {
                hasSensorLists = value;
                NotifyPropertyChanged(hasSensorListsChangeArgs);
            }
        }
        #endregion

        #region ReferenceFoundCount

        private int referenceFoundCount;

        private static readonly PropertyChangedEventArgs referenceFoundCountEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.ReferenceFoundCount);

        /// <summary>
        /// Set to the number of sensors passed to UpdateSensorList, in the same step that replaces
        /// SensorList.
        /// </summary>
        public int ReferenceFoundCount
        {
            get { return referenceFoundCount; }
            set
            {
                if (referenceFoundCount == value)
                {
                    return;
                }
                referenceFoundCount = value;
                NotifyPropertyChanged(referenceFoundCountEventArgs);
            }
        }
        #endregion

        #region CurrentSensor

        private SensorItemViewModel currentSensor;

        private static readonly PropertyChangedEventArgs currentSensorEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.CurrentSensor);

        /// <summary>
        /// A non-null pick runs SelectSensor, which later sets this back to null. Assigning null
        /// only notifies and never calls SelectSensor again.
        /// </summary>
        public SensorItemViewModel CurrentSensor
        {
            get { return currentSensor; }
            set
            {
                if (currentSensor == value)
                {
                    return;
                }
                currentSensor = value;
                NotifyPropertyChanged(currentSensorEventArgs);
                if (value != null)
                {
                    SelectSensor();
                }
            }
        }

        #endregion

        #region ReferenceSearch

        /// <summary>
        /// Keeps the value before the last change so the setter can compare old and new without
        /// regard to case.
        /// </summary>
        private string lastReferenceSarch;

        private string referenceSearch;

        private static readonly PropertyChangedEventArgs referenceSearchEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.ReferenceSearch);

        /// <summary>
        /// An exact match returns at once. A change of case only, such as "abc" to "ABC", is stored
        /// and notified but starts no search, because the compare ignores case. null and "" count
        /// as different, so going from null to "" runs a search that reloads everything.
        /// </summary>
        public string ReferenceSearch
        {
            get { return referenceSearch; }
            set
            {
                if (referenceSearch == value)
                {
                    return;
                }
                lastReferenceSarch = referenceSearch;
                referenceSearch = value;
                NotifyPropertyChanged(referenceSearchEventArgs);

                if (string.Compare(lastReferenceSarch, referenceSearch, true) != 0)
                {
                    SearchByReference(value);
                }
            }
        }

        #endregion

        #endregion

        #region sensor research

        /// <summary>
        /// Wraps each sensor in a new SensorItemViewModel and replaces the whole collection. With
        /// async true, the default, the work is queued at DataBind priority and the caller goes on
        /// before SensorList changes. With false it runs at once. The sequence is read twice, once
        /// for the wrappers and once for the count, so a deferred query runs twice.
        /// </summary>
        private void UpdateSensorList(System.Collections.Generic.IEnumerable<Sensor> sensorList, bool async = true)
        {
            Action action = () =>
            {
                SensorList = new DispatcherNotifiedObservableCollection<SensorItemViewModel>(sensorList.Select(x => new SensorItemViewModel(MessageBoxService, PopupService, ProjectService, SensorSearch, ParamService, Configuration, x, LogService)));
                ReferenceFoundCount = sensorList.Count();
            };

            if (async)
            {
                UIDispatcherHelper.InvokeAsync(action, DispatcherPriority.DataBind);
            }
            else
            {
                action.Invoke();
            }
        }

        private void UpdateReferenceList()
        {
            // Reads SensorList as it is now, so it has to come after a synchronous
            // UpdateSensorList. Distinct uses the default case-sensitive string comparer.
            ReferenceList = new DispatcherNotifiedObservableCollection<string>(SensorList.Select(x => x.Sensor.Reference).Distinct());
        }

        /// <summary>
        /// For each criterion, asks the search service for the values found in the given sensors.
        /// The Count == 1 test runs before the clear item is added, so it means exactly one real
        /// value. Preselection writes the field directly, so no search is queued and the last*
        /// values stay as they were. Each Has* flag is set when the list is assigned, before the
        /// clear item goes in, so a list the service returns empty leaves the flag false.
        /// </summary>
        private void UpdateCriteriaLists(System.Collections.Generic.IEnumerable<Sensor> sensorList = null)
        {
            DesignList = new DispatcherNotifiedObservableCollection<Design>(SensorSearch.GetRelatedDesign(sensorList));
            if (DesignList.Count == 1)
            {
                currentDesign = DesignList.First();
                NotifyPropertyChanged(currentDesignEventArgs);
            }
            // The clear item with Id -1 is mapped to null by the criterion setters, which clears
            // that criterion.
            DesignList.Insert(0, new Design() { Id = -1, Name = Translation.SelectionClearItemLabel });

            DiameterList = new DispatcherNotifiedObservableCollection<Diameter>(SensorSearch.GetRelatedDiameter(sensorList));
            if (DiameterList.Count == 1)
            {
                currentDiameter = DiameterList.First();
                NotifyPropertyChanged(currentDiameterEventArgs);
            }
            DiameterList.Insert(0, new Diameter() { Id = -1, Name = Translation.SelectionClearItemLabel });

            MaterialList = new DispatcherNotifiedObservableCollection<Material>(SensorSearch.GetRelatedMaterial(sensorList));
            if (MaterialList.Count == 1)
            {
                currentMaterial = MaterialList.First();
                NotifyPropertyChanged(currentMaterialEventArgs);
            }
            // Goes through the backing field, which holds the collection just given to
            // MaterialList.
            materialList.Insert(0, new Material() { Id = -1, Name = Translation.SelectionClearItemLabel });

            SensingDistanceList = new DispatcherNotifiedObservableCollection<SensingDistance>(SensorSearch.GetRelatedSensingDistance(sensorList));
            if (SensingDistanceList.Count == 1)
            {
                sensingDistance = SensingDistanceList.First();
                NotifyPropertyChanged(sensingDistanceEventArgs);
            }
            SensingDistanceList.Insert(0, new SensingDistance() { Id = -1, Name = Translation.SelectionClearItemLabel });
            // Signal values are wrapped with Ids counted from 1 in the order the service returns
            // them. The clear item with Id -1 then goes to index 0.
            var signalList = SensorSearch.GetRelatedOutputSignalType(sensorList);
            DispatcherNotifiedObservableCollection<OutputTypeSelectionModel> outputTypeList = new DispatcherNotifiedObservableCollection<OutputTypeSelectionModel>();
            var count = 1;
            foreach (var x in signalList)
            {
                outputTypeList.Add(new OutputTypeSelectionModel() { Id = count++, Value = x });
            }
            OutputSignalTypeList = outputTypeList;
            OutputSignalTypeList.Insert(0, new OutputTypeSelectionModel() { Id = -1 });


            // A count of 2 means the clear item plus one real value, so index 1 is that value. For
            // example, one signal value gives [Id -1, Id 1] and Id 1 is preselected.
            if (OutputSignalTypeList.Count == 2)
            {
                currentOutputSignalType = OutputSignalTypeList.ElementAt(1);
                // This notification goes through UIDispatcherHelper.Invoke instead of being raised
                // directly, unlike the first four criteria.
                UIDispatcherHelper.Invoke(() =>
                {
                    NotifyPropertyChanged(currentOutputSignalTypeEventArgs);
                });
            }

            // Output functions and output types are numbered from 0, so a single value gives [Id
            // -1, Id 0] and the Id 0 item is preselected; two values "A" and "B" give [Id -1, Id 0
            // "A", Id 1 "B"] with nothing preselected.
            count = 0;
            OutputFunctionList = new DispatcherNotifiedObservableCollection<OutputTypeCriteriaSelectionViewModel>(SensorSearch.GetRelatedOutputFunction(sensorList).Select(y => new OutputTypeCriteriaSelectionViewModel() { Id = count++, Value = y }));
            OutputFunctionList.Insert(0, new OutputTypeCriteriaSelectionViewModel() { Id = -1 });
            if (OutputFunctionList.Count == 2)
            {
                currentOutputFunction = OutputFunctionList.ElementAt(1);
            }

            // Notified whether or not a value was preselected, so the binding picks up the rebuilt
            // list's state either way.
            UIDispatcherHelper.Invoke(() =>
            {
                NotifyPropertyChanged(currentOutputFunctionEventArgs);
            });
            count = 0;
            var list = SensorSearch.GetRelatedOutputType(sensorList);
            OutputTypeList = new DispatcherNotifiedObservableCollection<OutputTypeCriteriaSelectionViewModel>(list.Select(y => new OutputTypeCriteriaSelectionViewModel() { Id = count++, Value = y }));
            OutputTypeList.Insert(0, new OutputTypeCriteriaSelectionViewModel() { Id = -1 });
            if (OutputTypeList.Count() == 2)
            {
                currentOutputType = OutputTypeList.ElementAt(1);
            }
            // Notified every time, like output function, after OutputTypeList has been replaced.
            UIDispatcherHelper.Invoke(() =>
            {
                NotifyPropertyChanged(currentOutputTypeEventArgs);
            });
        }

        #endregion

        #region ReferenceSearchText

        private string lastReferenceSearchText;

        private string referenceSearchText;

        private static readonly PropertyChangedEventArgs referenceSearchTextEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.ReferenceSearchText);

        /// <summary>
        /// Holds the text as typed. Changing it starts no search; the search runs when Enter
        /// reaches ValidateSearchCommand.
        /// </summary>
        public string ReferenceSearchText
        {
            get { return referenceSearchText; }
            set
            {
                if (referenceSearchText == value)
                {
                    return;
                }
                lastReferenceSearchText = referenceSearch;
                referenceSearchText = value;
                NotifyPropertyChanged(referenceSearchTextEventArgs);
            }
        }
        #endregion

        #region ReferenceList

        private DispatcherNotifiedObservableCollection<string> referenceList = new DispatcherNotifiedObservableCollection<string>();

        private static PropertyChangedEventArgs referenceListChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.ReferenceList);

        /// <summary>
        /// Like SensorList, every assignment notifies and the value must not be null because Count
        /// is read at once.
        /// </summary>
        public DispatcherNotifiedObservableCollection<string> ReferenceList
        {
            get { return referenceList; }
            set
            {
                referenceList = value;
                NotifyPropertyChanged(referenceListChangeArgs);
                // Set when the list is assigned and only changes when the whole list is replaced.
                HasReferenceLists = referenceList.Count > 0;
            }
        }
        #endregion

        #region HasReferenceLists

        private bool hasReferenceLists = false;

        private static readonly PropertyChangedEventArgs hasReferenceListsChangeArgs
            = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.HasReferenceLists);

        public bool HasReferenceLists
        {
            get { return hasReferenceLists; }
            set
            {
                hasReferenceLists = value;
                NotifyPropertyChanged(hasReferenceListsChangeArgs);
            }
        }
        #endregion

        #region ValidateSearchCommand

        private SimpleCommand<object, EventToCommandArgs> validateSearchCommand;

        public SimpleCommand<object, EventToCommandArgs> ValidateSearchCommand
        {
            get { return validateSearchCommand; }
        }


        /// <summary>
        /// Always true, so whether the handler acts depends only on the event arguments.
        /// </summary>
        private bool CanExecuteValidateSearchCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reacts only to a Return key event and ignores every other event or key. It searches with
        /// ReferenceSearchText directly and skips the ReferenceSearch setter's case-insensitive
        /// check, so pressing Enter again repeats the same search.
        /// </summary>
        private void ExecuteValidateSearchCommand(EventToCommandArgs args)
        {
            try
            {
                var keyArgs = args.EventArgs as KeyEventArgs;
                if (keyArgs != null && keyArgs.Key == Key.Return)
                {
                    SearchByReference(ReferenceSearchText);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and handed to TreatException, so the event that triggered the
                // command never sees the exception.
                Logger.Error(2u, "ValidateSearchCommand Error", null, ex);
                TreatException(ex);
            }
        }

        /// <summary>
        /// Queues the work at DataBind priority. Non-empty text searches, clears the criteria and
        /// rebuilds the criteria lists from the results, then replaces the sensor list
        /// synchronously within the same queued action. Null or empty text reloads everything
        /// through InitData. Errors are caught inside the queued action, because by the time it
        /// runs the caller has already returned.
        /// </summary>
        private void SearchByReference(string text)
        {
            UIDispatcherHelper.InvokeAsync(() =>
             {
                 try
                 {
                     if (!string.IsNullOrEmpty(text))
                     {
                         var result = SensorSearch.SearchByReference(text);
                         // Criteria are cleared before the rebuild so a value preselected by
                         // UpdateCriteriaLists is not overwritten.
                         ResetCriterias();
                         UpdateCriteriaLists(result);
                         UpdateSensorList(result, false);
                     }
                     else
                     {
                         InitData();
                     }
                 }
                 catch (Exception ex)
                 {
                     Logger.Error(2u, "SelectionTabViewModel.SearchByReference", null, ex);
                     TreatException(ex);
                 }
             },DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Queued at DataBind priority. Each clause compares a criterion with its previous value by
        /// reference, or holds when both are null. The search is skipped only when all seven
        /// criteria are non-null and none changed; with every criterion empty it always runs.
        /// </summary>
        private void SearchByCriteria()
        {
            UIDispatcherHelper.InvokeAsync(() =>
              {
                  try
                  {
                      if (currentMaterial != lastCurrentMaterial || (currentMaterial == null && lastCurrentMaterial == null)
                          || currentDiameter != lastCurrentDiameter || (currentDiameter == null && lastCurrentDiameter == null)
                          || sensingDistance != lastSensingDistance || (sensingDistance == null && lastSensingDistance == null)
                          || currentDesign != lastCurrentDesign || (currentDesign == null && lastCurrentDesign == null)
                          || currentOutputSignalType != lastCurrentOutputSignalType || (currentOutputSignalType == null && lastCurrentOutputSignalType == null)
                          || currentOutputType != lastCurrentOutputType || (currentOutputType == null && lastCurrentOutputType == null)
                          || currentOutputFunction != lastCurrentOutputFunction || (currentOutputFunction == null && lastCurrentOutputFunction == null))
                      {
                          // Only the wrapped Value of the three output choices is passed, and null
                          // when nothing is chosen; the clear item passes whatever Value it was
                          // created with.
                          var result = SensorSearch.SearchByCriteria(CurrentMaterial, CurrentDiameter, CurrentSensingDistance, CurrentDesign, CurrentOutputSignalType?.Value, CurrentOutputType?.Value, CurrentOutputFunction?.Value);
                          // Queued again, so the criteria lists on the next line are rebuilt
                          // before SensorList changes.
                          UpdateSensorList(result);
                          UpdateCriteriaLists(result);

                          // The reference search is cleared in its field, without queuing a
                          // reference search, and the bindings are notified of the change.
                          referenceSearch = null;
                          NotifyPropertyChanged(referenceSearchEventArgs);
                          // Goes through the property, which only notifies and starts no search.
                          ReferenceSearchText = null;
                      }
                  }
                  catch (Exception ex)
                  {
                      Logger.Error(2u, "SearchByCriteria Error", null, ex);
                      TreatException(ex);
                  }
              },DispatcherPriority.DataBind);
        }
        #endregion

        #region MaterialList

        /// <summary>
        /// The criteria setters store items from this list; the list is replaced after each search.
        /// </summary>
        private DispatcherNotifiedObservableCollection<Material> materialList = new DispatcherNotifiedObservableCollection<Material>();

        private static PropertyChangedEventArgs materialListChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.MaterialList);

        public DispatcherNotifiedObservableCollection<Material> MaterialList
        {
            get { return materialList; }
            set
            {
                materialList = value;
                NotifyPropertyChanged(materialListChangeArgs);
                // Every assignment notifies; the count excludes the clear item, which is inserted
                // after assignment.
                HasMaterialLists = materialList.Count > 0;
            }
        }
        #endregion

        #region HasMaterialLists

        private bool hasMaterialLists = false;

        private static readonly PropertyChangedEventArgs hasMaterialListsChangeArgs
            = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.HasMaterialLists);

        public bool HasMaterialLists
        {
            get { return hasMaterialLists; }
            set
            {
                hasMaterialLists = value;
                NotifyPropertyChanged(hasMaterialListsChangeArgs);
            }
        }
        #endregion

        #region CurrentMaterial

        /// <summary>
        /// The chosen material, or null for none. Only the setter updates lastCurrentMaterial;
        /// direct field writes elsewhere leave it alone.
        /// </summary>
        private Material currentMaterial;

        private Material lastCurrentMaterial;

        private static readonly PropertyChangedEventArgs currentMaterialEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.CurrentMaterial);

        /// <summary>
        /// An item with the same Id as the current one is ignored, even if it is another instance
        /// from a rebuilt list. The Id -1 clear item becomes null. Assigning null while already
        /// null still goes on and queues a search.
        /// </summary>
        public Material CurrentMaterial
        {
            get { return currentMaterial; }
            set
            {
                if (value != null && currentMaterial != null && value.Id == currentMaterial.Id)
                    return;
                if (value != null && value.Id == -1)
                    value = null;
                lastCurrentMaterial = currentMaterial;
                currentMaterial = value;
                NotifyPropertyChanged(currentMaterialEventArgs);
                SearchByCriteria();
            }
        }
        #endregion

        #region designList

        /// <summary>
        /// Filled by UpdateCriteriaLists with the designs found among the current results, after
        /// the clear item.
        /// </summary>
        private DispatcherNotifiedObservableCollection<Design> designList = new DispatcherNotifiedObservableCollection<Design>();

        private static PropertyChangedEventArgs designListChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.DesignList);

        public DispatcherNotifiedObservableCollection<Design> DesignList
        {
            get { return designList; }
            set
            {
                designList = value;
                NotifyPropertyChanged(designListChangeArgs);
                // Counted before the clear item goes in, so it is false when the service returns
                // no designs.
                HasDesignLists = designList.Count > 0;
            }
        }
        #endregion

        #region HasDesignLists

        private bool hasDesignLists = false;

        public bool HasDesignLists
        {
            get { return hasDesignLists; }
            set
            {
                hasDesignLists = value;
                NotifyPropertyChanged(hasDesignListsChangeArgs);
            }
        }

        private static readonly PropertyChangedEventArgs hasDesignListsChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.HasDesignLists);

        #endregion

        #region CurrentDesign

        /// <summary>
        /// The chosen design; lastCurrentDesign holds the value before the last setter call, for
        /// SearchByCriteria's comparison.
        /// </summary>
        private Design currentDesign;

        private Design lastCurrentDesign;

        private static readonly PropertyChangedEventArgs currentDesignEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.CurrentDesign);

        /// <summary>
        /// Follows the same rules as CurrentMaterial: same Id is ignored, Id -1 becomes null, and
        /// every other assignment queues a search.
        /// </summary>
        public Design CurrentDesign
        {
            get { return currentDesign; }
            set
            {
                if (value != null && currentDesign != null && value.Id == currentDesign.Id)
                    return;
                if (value != null && value.Id == -1)
                    value = null;
                lastCurrentDesign = currentDesign;
                currentDesign = value;
                NotifyPropertyChanged(currentDesignEventArgs);
                SearchByCriteria();
            }
        }
        #endregion

        #region SensingDistanceList

        /// <summary>
        /// Holds the sensing distances found among the current results, with the clear item at
        /// index 0.
        /// </summary>
        private DispatcherNotifiedObservableCollection<SensingDistance> sensingDistanceList = new DispatcherNotifiedObservableCollection<SensingDistance>();

        private static PropertyChangedEventArgs sensingDistanceListChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.SensingDistanceList);

        public DispatcherNotifiedObservableCollection<SensingDistance> SensingDistanceList
        {
            get { return sensingDistanceList; }
            set
            {
                sensingDistanceList = value;
                NotifyPropertyChanged(sensingDistanceListChangeArgs);
                HasSensingDistanceLists = sensingDistanceList.Count > 0;
            }
        }
        #endregion

        #region HasSensingDistanceLists

        private bool hasSensingDistanceLists = false;

        public bool HasSensingDistanceLists
        {
            get { return hasSensingDistanceLists; }
            set
            {
                hasSensingDistanceLists = value;
                NotifyPropertyChanged(hasSensingDistanceListsChangeArgs);
            }
        }

        private static readonly PropertyChangedEventArgs hasSensingDistanceListsChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.HasSensingDistanceLists);

        #endregion

        #region SensingDistance

        /// <summary>
        /// The field behind CurrentSensingDistance; the cached arguments name that property, not
        /// the field.
        /// </summary>
        private SensingDistance sensingDistance;

        private SensingDistance lastSensingDistance;

        private static readonly PropertyChangedEventArgs sensingDistanceEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.CurrentSensingDistance);

        /// <summary>
        /// Follows the CurrentMaterial rules: same Id is ignored, Id -1 clears the value, and
        /// anything else stores it and queues a search.
        /// </summary>
        public SensingDistance CurrentSensingDistance
        {
            get { return sensingDistance; }
            set
            {
                if (value != null && sensingDistance != null && value.Id == sensingDistance.Id)
                    return;
                if (value != null && value.Id == -1)
                    value = null;
                lastSensingDistance = sensingDistance;
                sensingDistance = value;
                NotifyPropertyChanged(sensingDistanceEventArgs);
                SearchByCriteria();
            }
        }
        #endregion

        #region DiameterList

        /// <summary>
        /// Holds the diameters found among the current results, with the clear item at index 0.
        /// </summary>
        private DispatcherNotifiedObservableCollection<Diameter> diameterList = new DispatcherNotifiedObservableCollection<Diameter>();

        private static PropertyChangedEventArgs diameterListChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.DiameterList);

        public DispatcherNotifiedObservableCollection<Diameter> DiameterList
        {
            get { return diameterList; }
            set
            {
                diameterList = value;
                NotifyPropertyChanged(diameterListChangeArgs);
                HasDiameterLists = diameterList.Count > 0;
            }
        }
        #endregion

        #region HasDiameterLists

        private bool hasDiameterLists = false;

        public bool HasDiameterLists
        {
            get { return hasDiameterLists; }
            set
            {
                hasDiameterLists = value;
                NotifyPropertyChanged(hasDiameterListsChangeArgs);
            }
        }

        private static readonly PropertyChangedEventArgs hasDiameterListsChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.HasDiameterLists);

        #endregion

        #region CurrentDiameter

        /// <summary>
        /// The chosen diameter, or null; lastCurrentDiameter feeds the change check in
        /// SearchByCriteria.
        /// </summary>
        private Diameter currentDiameter;

        private Diameter lastCurrentDiameter;

        private static readonly PropertyChangedEventArgs currentDiameterEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.CurrentDiameter);

        /// <summary>
        /// Same rules as CurrentMaterial: same Id is ignored, Id -1 becomes null, and a search is
        /// queued otherwise.
        /// </summary>
        public Diameter CurrentDiameter
        {
            get { return currentDiameter; }
            set
            {
                if (value != null && currentDiameter != null && value.Id == currentDiameter.Id)
                    return;
                if (value != null && value.Id == -1)
                    value = null;
                lastCurrentDiameter = currentDiameter;
                currentDiameter = value;
                NotifyPropertyChanged(currentDiameterEventArgs);
                SearchByCriteria();
            }
        }
        #endregion

        #region OutputSignalTypeList

        /// <summary>
        /// Backs OutputSignalTypeList; items carry Ids from 1, and the clear item has Id -1.
        /// </summary>
        private DispatcherNotifiedObservableCollection<OutputTypeSelectionModel> outputSignalType = new DispatcherNotifiedObservableCollection<OutputTypeSelectionModel>();

        private static PropertyChangedEventArgs outputSignalTypeChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.OutputSignalTypeList);

        public DispatcherNotifiedObservableCollection<OutputTypeSelectionModel> OutputSignalTypeList
        {
            get { return outputSignalType; }
            set
            {
                outputSignalType = value;
                NotifyPropertyChanged(outputSignalTypeChangeArgs);
                HasOutputSignalTypeLists = outputSignalType.Count > 0;
            }
        }
        #endregion

        #region HasOutputSignalTypeLists

        private bool hasOutputSignalTypeLists = false;

        public bool HasOutputSignalTypeLists
        {
            get { return hasOutputSignalTypeLists; }
            set
            {
                hasOutputSignalTypeLists = value;
                NotifyPropertyChanged(hasOutputSignalTypeListsChangeArgs);
            }
        }

        private static readonly PropertyChangedEventArgs hasOutputSignalTypeListsChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.HasOutputSignalTypeLists);

        #endregion

        #region CurrentOutputSignalType

        /// <summary>
        /// The chosen signal type wrapper, or null; choosing a value without clearing keeps the
        /// output type and function.
        /// </summary>
        private OutputTypeSelectionModel currentOutputSignalType;

        private OutputTypeSelectionModel lastCurrentOutputSignalType;

        private static readonly PropertyChangedEventArgs currentOutputSignalTypeEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.CurrentOutputSignalType);

        /// <summary>
        /// The reference check comes first, so null over null returns without a search, unlike the
        /// material setter.
        /// </summary>
        public OutputTypeSelectionModel CurrentOutputSignalType
        {
            get { return currentOutputSignalType; }
            set
            {
                if ((object)value == (object)currentOutputSignalType)
                    return;
                if (value != null && currentOutputSignalType != null && value.Id == currentOutputSignalType.Id)
                    return;
                if (value != null && value.Id == -1)
                    value = null;
                lastCurrentOutputSignalType = currentOutputSignalType;
                currentOutputSignalType = value;
                NotifyPropertyChanged(currentOutputSignalTypeEventArgs);
                // Clearing the signal type also clears the output function and output type fields;
                // no notification for those two is raised here, but SearchByCriteria then runs
                // without them.
                if (value == null)
                {
                    currentOutputFunction = null;
                    currentOutputType = null;
                }
                SearchByCriteria();
            }
        }
        #endregion

        #region OutputTypeList

        /// <summary>
        /// Backs OutputTypeList; its items carry Ids from 0, and the clear item has Id -1.
        /// </summary>
        private DispatcherNotifiedObservableCollection<OutputTypeCriteriaSelectionViewModel> outputTypeList = new DispatcherNotifiedObservableCollection<OutputTypeCriteriaSelectionViewModel>();

        private static PropertyChangedEventArgs outputTypeListChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.OutputTypeList);

        public DispatcherNotifiedObservableCollection<OutputTypeCriteriaSelectionViewModel> OutputTypeList
        {
            get { return outputTypeList; }
            set
            {
                outputTypeList = value;
                NotifyPropertyChanged(outputTypeListChangeArgs);
                HasOutputTypeLists = outputTypeList.Count > 0;
            }
        }
        #endregion

        #region HasOutputTypeLists

        private bool hasOutputTypeLists = false;

        public bool HasOutputTypeLists
        {
            get { return hasOutputTypeLists; }
            set
            {
                hasOutputTypeLists = value;
                NotifyPropertyChanged(hasOutputTypeListsChangeArgs);
            }
        }

        private static readonly PropertyChangedEventArgs hasOutputTypeListsChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.HasOutputTypeLists);

        #endregion

        #region CurrentOutputType

        private OutputTypeCriteriaSelectionViewModel lastCurrentOutputType;

        private OutputTypeCriteriaSelectionViewModel currentOutputType;

        private static readonly PropertyChangedEventArgs currentOutputTypeEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.CurrentOutputType);

        /// <summary>
        /// Null is ignored, so this can't be set to null through the setter. The Id -1 clear item
        /// is stored as it is and not turned into null, unlike the first four criteria.
        /// </summary>
        public OutputTypeCriteriaSelectionViewModel CurrentOutputType
        {
            get { return currentOutputType; }
            set
            {
                if (currentOutputType == value || value == null)
                    return;
                lastCurrentOutputType = currentOutputType;
                currentOutputType = value;
                NotifyPropertyChanged(currentOutputTypeEventArgs);
                // Choosing the clear item also drops output function and signal type.
                if (value != null && value.Id == -1)
                {
                    currentOutputFunction = null;
                    currentOutputSignalType = null;
                    NotifyPropertyChanged(currentOutputFunctionEventArgs);
                    NotifyPropertyChanged(currentOutputSignalTypeEventArgs);
                }
                SearchByCriteria();
            }
        }
        #endregion

        #region OutputFunctionList

        /// <summary>
        /// Backs OutputFunctionList; its items carry Ids from 0, and the clear item has Id -1.
        /// </summary>
        private DispatcherNotifiedObservableCollection<OutputTypeCriteriaSelectionViewModel> outputFunctionList = new DispatcherNotifiedObservableCollection<OutputTypeCriteriaSelectionViewModel>();

        private static PropertyChangedEventArgs outputFunctionListChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.OutputFunctionList);

        public DispatcherNotifiedObservableCollection<OutputTypeCriteriaSelectionViewModel> OutputFunctionList
        {
            get { return outputFunctionList; }
            set
            {
                outputFunctionList = value;
                NotifyPropertyChanged(outputFunctionListChangeArgs);
                HasOutputFunctionLists = outputFunctionList.Count > 0;
            }
        }
        #endregion

        #region HasOutputFunctionLists

        private bool hasOutputFunctionLists = false;

        public bool HasOutputFunctionLists
        {
            get { return hasOutputFunctionLists; }
            set
            {
                hasOutputFunctionLists = value;
                NotifyPropertyChanged(hasOutputFunctionListsChangeArgs);
            }
        }

        private static readonly PropertyChangedEventArgs hasOutputFunctionListsChangeArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.HasOutputFunctionLists);

        #endregion

        #region CurrentOutputFunction

        private OutputTypeCriteriaSelectionViewModel lastCurrentOutputFunction;

        private OutputTypeCriteriaSelectionViewModel currentOutputFunction;

        private static readonly PropertyChangedEventArgs currentOutputFunctionEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.CurrentOutputFunction);

        /// <summary>
        /// Works like CurrentOutputType: null is ignored, the Id -1 item is stored as it is, and
        /// choosing it clears the output type and signal type fields before the search.
        /// </summary>
        public OutputTypeCriteriaSelectionViewModel CurrentOutputFunction
        {
            get { return currentOutputFunction; }
            set
            {
                if (currentOutputFunction == value || value == null)
                    return;
                lastCurrentOutputFunction = currentOutputFunction;
                currentOutputFunction = value;
                NotifyPropertyChanged(currentOutputFunctionEventArgs);
                if (value != null && value.Id == -1)
                {
                    currentOutputType = null;
                    currentOutputSignalType = null;
                    NotifyPropertyChanged(currentOutputTypeEventArgs);
                    NotifyPropertyChanged(currentOutputSignalTypeEventArgs);
                }
                SearchByCriteria();
            }
        }
        #endregion

        #region ResetSearchCommand

        private SimpleCommand<object, object> resetSearchCommand;

        public SimpleCommand<object, object> ResetSearchCommand
        {
            get { return resetSearchCommand; }
        }

        /// <summary>
        /// True when either reference value holds text or one of five criteria is set. Output type
        /// and output function are not checked.
        /// </summary>
        private bool CanExecuteResetSearchCommand
        {
            get
            {
                return
                    !string.IsNullOrEmpty(ReferenceSearch)
                    || !string.IsNullOrEmpty(ReferenceSearchText)
                    || CurrentDesign != null
                    || CurrentDiameter != null
                    || CurrentMaterial != null
                    || CurrentOutputSignalType != null
                    || CurrentSensingDistance != null;
            }
        }

        /// <summary>
        /// Goes back to the full sensor list through InitData; errors are logged and handed to
        /// TreatException instead of being thrown.
        /// </summary>
        private void ExecuteResetSearchCommand()
        {
            try
            {
                InitData();
            }
            catch (Exception ex)
            {
                Logger.Error(2u, "ResetSearchCommand Error", null, ex);
                TreatException(ex);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the criteria lists from the one selected sensor and shows only that sensor. The
        /// criteria work is queued at Normal priority, above the DataBind priority of the queued
        /// list update, so the criteria are usually rebuilt first.
        /// </summary>
        protected override void OnSensorSelected(Sensor sensor)
        {
            if (sensor != null)
            {
                UIDispatcherHelper.InvokeAsync(() =>
                {
                    ResetCriterias();
                    UpdateCriteriaLists(new System.Collections.Generic.List<Sensor>() { sensor });
                }, DispatcherPriority.Normal);
                UpdateSensorList(new[] { sensor });
            }
        }
        /// <summary>
        /// Clearing CurrentSensor does not run SelectSensor. The tab counts as selected only while
        /// a project is open, and the search is reset to the full list.
        /// </summary>
        protected override void OnProjectChanged(Project project)
        {
            CurrentSensor = null;
            IsSelected = project != null;
            ExecuteResetSearchCommand();
        }

        /// <summary>
        /// The question only appears when the current project has a sensor and unsaved changes;
        /// otherwise the result stays No and the sensor is picked without saving. Yes sends the
        /// save message first. Cancel or None skips the pick. Either way CurrentSensor is set back
        /// to null later, so picking the same item again is a real change.
        /// </summary>
        private void SelectSensor()
        {
            CustomDialogResults messageBoxResult = CustomDialogResults.No;
            if (ProjectService.CurrentProject != null && ProjectService.CurrentProject.CurrentSensor != null && ProjectService.CurrentProject.HasModification)
            {
                messageBoxResult = MessageBoxService.ShowYesNoCancel(Translation.SelectionDataLossWarning, CustomDialogIcons.Warning);
            }
            if (messageBoxResult == CustomDialogResults.Yes)
            {
                Mediator.Instance.NotifyColleagues("EXECUTE_SAVE_FILE", null);
            }
            if (messageBoxResult != CustomDialogResults.Cancel && messageBoxResult != CustomDialogResults.None)
            {
                ProjectService.SelectSensor(CurrentSensor.Sensor.Reference);
            }
            UIDispatcherHelper.InvokeAsync(() => CurrentSensor = null,DispatcherPriority.Normal);
        }

        #region AutoDetectCommand

        private SimpleCommand<object, object> autoDetectCommand;

        public SimpleCommand<object, object> AutoDetectCommand
        {
            get { return autoDetectCommand; }
        }

        /// <summary>
        /// Only available while no communication is running.
        /// </summary>
        private bool CanExecuteAutoDetectCommand => CommunicationService.CurrentState == CommunicationState.None;

        /// <summary>
        /// Unsaved changes trigger the same Yes, No or Cancel question as picking a sensor: Yes
        /// saves, No goes on without saving, and Cancel or None stops. Detection then needs the
        /// warning popup to return true and the connection to succeed. The project is marked
        /// modified after AutoDetectSensor returns. Any exception disconnects the session before it
        /// is logged.
        /// </summary>
        private void ExecuteAutoDetectCommand()
        {
            try
            {
                if (ProjectService.HasCurrentSensor && ProjectService.CurrentProject.HasModification)
                {
                    switch (MessageBoxService.ShowYesNoCancel(Translation.SelectionDataLossWarning, CustomDialogIcons.Warning))
                    {
                        case CustomDialogResults.Yes:
                            Mediator.Instance.NotifyColleagues("EXECUTE_SAVE_FILE", null);
                            break;
                        case CustomDialogResults.Cancel:
                        case CustomDialogResults.None:
                            return;
                    }
                }
                if (MessageBoxHelper.ShowCommunicationWarningPopup(MessageBoxService) && ComSessionService.TryConnect(false))
                {
                    if (SutBrickService.SutConnect != null)
                    {
                        // Raises the auto-download counter by one on each detection that got this
                        // far.
                        SutBrickService.SutConnect.IncreaseProductCounter(
                            SutBrickService.GroupSelectorGeneral, SutBrickService.ProductAutoDownloadCounter, 1);
                    }
                    LogService.InsertLog(()=>Translation.MainWindowStatusBarDownloadInProgressLbl,LogType.Normal);
                    ProjectService.AutoDetectSensor();
                    ProjectService.CurrentProject.HasModification = true;
                }
            }
            catch (Exception ex)
            {
                ComSessionService.Disconnect();
                Logger.Error(2u, "AutoDetectCommand Error", null, ex);
                TreatException(ex);
            }
        }

        #endregion

        #region ChangeRefName

        /// <summary>
        /// Built once in the constructor and never replaced.
        /// </summary>
        private readonly SimpleCommand<object, object> changeRefNameCommand;
        private bool isChangeRefNameVisible;

        public SimpleCommand<object, object> ChangeRefNameCommand => changeRefNameCommand;

        /// <summary>
        /// Only available while no communication is running, the same rule as auto-detect.
        /// </summary>
        private bool CanExecuteChangeRefNameCommand => CommunicationService.CurrentState == CommunicationState.None;

        /// <summary>
        /// Opens the popup with a new view model each time, built on this tab's message box,
        /// session, log and communication services. If opening it throws, the session is
        /// disconnected before the error is logged.
        /// </summary>
        private void ExecuteChangeRefNameCommand()
        {
            try
            {
                PopupService.ShowPopup<ChangeRefNameViewModel>(typeof(ChangeRefNameView), new ChangeRefNameViewModel(MessageBoxService, ComSessionService, LogService, CommunicationService), null, true);
            }
            catch (Exception ex)
            {
                ComSessionService.Disconnect();
                Logger.Error(2u, "ChangeRefNameCommand Error", null, ex);
                TreatException(ex);
            }
        }

        /// <summary>
        /// Set once in the constructor from the registry check; the setter notifies only when the
        /// value changes.
        /// </summary>
        public bool IsChangeRefNameVisible
        { 
            get { return isChangeRefNameVisible; }
            set
            {
                if (isChangeRefNameVisible == value)
                {
                    return;
                }
                isChangeRefNameVisible = value;
                NotifyPropertyChanged(IsChangeRefNameVisibleEventArgs);
            }
        }
        /// <summary>
        /// Public and static, unlike the other cached arguments, so code outside this class can use
        /// the same instance.
        /// </summary>
        public static readonly PropertyChangedEventArgs IsChangeRefNameVisibleEventArgs = ObservableHelper.CreateArgs<SelectionTabViewModel>(x => x.IsChangeRefNameVisible);
        #endregion

    }
}
