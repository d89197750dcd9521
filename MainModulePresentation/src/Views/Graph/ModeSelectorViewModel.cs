/*
 * Backs the two detection-mode combo boxes for a sensor's first and second outputs, whose item
 * lists are filled once from the enum values. When a sensor is selected or the parameter service
 * reports a change at either mode address, the current mode is read from ParameterService and
 * queued onto the UI dispatcher, writing the backing field so no prompt is shown. When SutConnect
 * is non-null, the same mode is also reported through SetApplicationCharacteristic. A user
 * selection goes through the CurrentDetectionMode setters instead, which ask for confirmation and
 * write the parameter on a background task. Visibility and the read-only state of the second combo
 * depend on whether the sensor's outputs are DiscreteOutput or AnalogOutput.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.Dto;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.Views.Graph
{
    [CLSCompliant(false)]
    public class ModeSelectorViewModel : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Used both to match ParameterChanged events and as the write address for the user's
        /// choice, so the two paths stay tied to the same parameter.
        /// </summary>
        private const int DetectionModeO1Address = ParameterId.SensorMode;

        private const int Output2ModeAddress = ParameterId.SensorMode2;

        private static PropertyChangedEventArgs detectionModeListChangeArgs = ObservableHelper.CreateArgs<ModeSelectorViewModel>(x => x.DetectionModeList);

        private static readonly PropertyChangedEventArgs hasDetectionModeListsChangeArgs =
            ObservableHelper.CreateArgs<ModeSelectorViewModel>(x => x.HasDetectionModeLists);

        /// <summary>
        /// True when DetectionModeList has at least one item; recomputed only by the
        /// DetectionModeList setter.
        /// </summary>
        private bool hasDetectionModeLists;

        private bool hasDetectionMode2Lists;

        private static PropertyChangedEventArgs detectionMode2ListChangeArgs = ObservableHelper.CreateArgs<ModeSelectorViewModel>(x => x.DetectionMode2List);

        private static readonly PropertyChangedEventArgs hasDetectionMode2ListsChangeArgs =
            ObservableHelper.CreateArgs<ModeSelectorViewModel>(x => x.HasDetectionMode2Lists);

        private SensorDetectionMode currentDetectionMode;

        private static readonly PropertyChangedEventArgs currentDetectionModeEventArgs =
            ObservableHelper.CreateArgs<ModeSelectorViewModel>(x => x.CurrentDetectionMode);

        private SensorDetectionMode2 currentDetectionMode2;

        private static readonly PropertyChangedEventArgs currentDetectionMode2EventArgs =
            ObservableHelper.CreateArgs<ModeSelectorViewModel>(x => x.CurrentDetectionMode2);

        private bool isDetectionModeVisible;

        private static readonly PropertyChangedEventArgs isDetectionModeVisibleEventArgs =
            ObservableHelper.CreateArgs<ModeSelectorViewModel>(x => x.IsDetectionModeVisible);

        private bool isDetectionMode2Visible;

        private static readonly PropertyChangedEventArgs isDetectionMode2VisibleEventArgs =
            ObservableHelper.CreateArgs<ModeSelectorViewModel>(x => x.IsDetectionMode2Visible);

        /// <summary>
        /// Set in two places: OnSensorSelected makes it true when output 0 is an AnalogOutput, and
        /// UpdateComboMode1 makes it true when output 0 is discrete and the mode is Reflex.
        /// </summary>
        private bool comboxOutput2IsReadOnly;

        private static readonly PropertyChangedEventArgs comboxOutput2IsReadOnlyEventArgs = 
            ObservableHelper.CreateArgs<ModeSelectorViewModel>(x => x.ComboxOutput2IsReadOnly);

        protected IParameterService ParameterService { get; set; }

        protected IProjectService ProjectService { get; set; }

        protected ISutBrickService SutBrickService { get; set; }

        /// <summary>
        /// These empty collections are replaced in the constructor through the properties, which
        /// also sets the Has...Lists flags.
        /// </summary>
        private DispatcherNotifiedObservableCollection<SensorDetectionMode> detectionModeList =
            new DispatcherNotifiedObservableCollection<SensorDetectionMode>();

        private DispatcherNotifiedObservableCollection<SensorDetectionMode2> detectionMode2List =
            new DispatcherNotifiedObservableCollection<SensorDetectionMode2>();

        #endregion

        #region Constructor

        /// <summary>
        /// MEF builds this view model through this constructor, supplying each service from the
        /// container.
        /// </summary>
        [ImportingConstructor]
        public ModeSelectorViewModel(
                IMessageBoxService msgBoxService,
                IParameterService paramService,
                IProjectService projectService,
                ILogService logService, ISutBrickService sutBrickService)
            : base(msgBoxService, logService)
        {
            ParameterService = paramService;
            ProjectService = projectService;
            SutBrickService = sutBrickService;

            //populate the list of detection modes from the enum
            DetectionModeList =
                new DispatcherNotifiedObservableCollection<SensorDetectionMode>(
                    Enum.GetValues(typeof(SensorDetectionMode)).Cast<SensorDetectionMode>());
            // Going through the property also sets HasDetectionMode2Lists, which is true unless
            // the enum has no members.
            DetectionMode2List =
                new DispatcherNotifiedObservableCollection<SensorDetectionMode2>(
                    Enum.GetValues(typeof(SensorDetectionMode2)).Cast<SensorDetectionMode2>());

            projectService.SensorSelected += OnSensorSelected;

            // Addresses other than the two mode addresses are ignored. The handler uses the
            // constructor arguments projectService and sutBrickService rather than the properties,
            // so it keeps the instances passed in at construction.
            paramService.ParameterChanged += (sender, args) =>
                {
                    switch (args.Parameter.Address)
                    {
                        case DetectionModeO1Address:
                            // UpdateComboMode1 writes the field directly, so a change that arrives
                            // through the parameter service refreshes the combo without reopening
                            // the confirmation dialog or writing the parameter again.
                            UpdateComboMode1(ParameterService.GetCurrentSensorMode());
                            // With no SutConnect only the combo is refreshed. When it is present,
                            // CurrentProject is dereferenced for its FileName, so a project must
                            // be loaded.
                            if (sutBrickService.SutConnect != null)
                                sutBrickService.SutConnect.SetApplicationCharacteristic( sutBrickService.GroupSelectorProduct, 
                                                                                         projectService.CurrentProject.FileName, 
                                                                                         sutBrickService.ApplicationDetectionModeO1Used, 
                                                                                         ParameterService.GetCurrentSensorMode().ToString());
                            break;

                        case Output2ModeAddress:
                            UpdateComboMode2(ParameterService.GetCurrentSensorMode2());
                            if (sutBrickService.SutConnect != null)
                                sutBrickService.SutConnect.SetApplicationCharacteristic( sutBrickService.GroupSelectorProduct, 
                                                                                         projectService.CurrentProject.FileName, 
                                                                                         sutBrickService.ApplicationDetectionModeO2Used, 
                                                                                         ParameterService.GetCurrentSensorMode2().ToString());
                            break;
                    }
                };
        }
        #endregion

        #region method

        /// <summary>
        /// Queued on the UI dispatcher at Normal priority, so the caller returns before the field
        /// changes and the binding is notified. The field is set directly to skip the confirmation
        /// prompt in the public setter.
        /// </summary>
        private void UpdateComboMode2(SensorDetectionMode2 sensorDetectionMode2)
        {
            UIDispatcherHelper.InvokeAsync(() =>
                {
                    currentDetectionMode2 = sensorDetectionMode2;
                    NotifyPropertyChanged(currentDetectionMode2EventArgs);
                }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Refreshes combo 1 on the UI dispatcher and recomputes whether combo 2 is read-only.
        /// </summary>
        private void UpdateComboMode1(SensorDetectionMode sensorDetectionMode)
        {
            UIDispatcherHelper.InvokeAsync(() =>
                {
                    currentDetectionMode = sensorDetectionMode;
                    NotifyPropertyChanged(currentDetectionModeEventArgs);

                    // ElementAt(0) throws if the sensor has no outputs. When output 0 is not
                    // discrete, ComboxOutput2IsReadOnly is left as it was.
                    if (ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput)
                    {
                        // For example, with mode Reflex combo 2 becomes read-only; with any other
                        // mode it becomes editable again.
                        ComboxOutput2IsReadOnly = CurrentDetectionMode ==
                                                  SensorDetectionMode.Reflex;
                    }
                }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Runs on sensor selection: it recomputes which combos show and loads the current modes.
        /// Each UpdateComboMode call is queued, so it completes after this method returns.
        /// </summary>
        private void OnSensorSelected(object sender, SensorEventArgs e)
        {
            IsDetectionModeVisible = ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is DiscreteOutput;
            if (IsDetectionModeVisible)
            {
                UpdateComboMode1(ParameterService.GetCurrentSensorMode());
                if (SutBrickService.SutConnect != null)
                    SutBrickService.SutConnect.SetApplicationCharacteristic( SutBrickService.GroupSelectorProduct, 
                                                                             ProjectService.CurrentProject.FileName, 
                                                                             SutBrickService.ApplicationDetectionModeO1Used, 
                                                                             ParameterService.GetCurrentSensorMode().ToString());
            }

            // For a single-output sensor, ElementAt(1) is never reached and combo 2 is hidden.
            if (ProjectService.CurrentProject.CurrentSensor.HasDualOutput)
            {
                IsDetectionMode2Visible = ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(1) is DiscreteOutput;
                if (IsDetectionMode2Visible)
                {
                    // If output 0 is discrete, this assigns false, but the UpdateComboMode1 queued
                    // above runs later and replaces it with the Reflex test. So a discrete output
                    // 0 in Reflex mode still ends up read-only.
                    ComboxOutput2IsReadOnly = ProjectService.CurrentProject.CurrentSensor.Outputs.ElementAt(0) is
                                              AnalogOutput;
                    UpdateComboMode2(ParameterService.GetCurrentSensorMode2());
                    if (SutBrickService.SutConnect != null)
                        SutBrickService.SutConnect.SetApplicationCharacteristic( SutBrickService.GroupSelectorProduct, 
                                                                                 ProjectService.CurrentProject.FileName, 
                                                                                 SutBrickService.ApplicationDetectionModeO2Used, 
                                                                                 ParameterService.GetCurrentSensorMode2().ToString());
                }
            }
            else
            {
                // ComboxOutput2IsReadOnly is not reset here, so it keeps its previous value while
                // hidden.
                IsDetectionMode2Visible = false;
            }
        }

        #endregion

        #region Exposed Properties

        public DispatcherNotifiedObservableCollection<SensorDetectionMode> DetectionModeList
        {
            get { return detectionModeList; }
            // Notifies for the list first, then derives HasDetectionModeLists from the new list's
            // count; a null value would throw on Count.
            set
            {
                detectionModeList = value;
                NotifyPropertyChanged(detectionModeListChangeArgs);

                HasDetectionModeLists = detectionModeList.Count > 0;
            }
        }

        public bool HasDetectionModeLists
        {
            get { return hasDetectionModeLists; }
            set
            {
                hasDetectionModeLists = value;
                NotifyPropertyChanged(hasDetectionModeListsChangeArgs);
            }
        }

        public DispatcherNotifiedObservableCollection<SensorDetectionMode2> DetectionMode2List
        {
            get { return detectionMode2List; }
            set
            {
                detectionMode2List = value;
                NotifyPropertyChanged(detectionMode2ListChangeArgs);

                HasDetectionMode2Lists = detectionMode2List.Count > 0;
            }
        }

        public bool HasDetectionMode2Lists
        {
            get { return hasDetectionMode2Lists; }
            set
            {
                hasDetectionMode2Lists = value;
                NotifyPropertyChanged(hasDetectionMode2ListsChangeArgs);
            }
        }

        /// <summary>
        /// Bound to combo 1; every set, including one with the same value, shows the confirmation
        /// dialog.
        /// </summary>
        public SensorDetectionMode CurrentDetectionMode
        {
            get { return currentDetectionMode; }
            set
            {
                // "#1" is inserted into the translated warning to identify the output; combo 2
                // passes "#2".
                if (MessageBoxService.ShowYesNo(String.Format(Translation.ResetSettingsWarningMessage, "#1"), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                {
                    // The enum's integer value is written as a string on a thread-pool task that
                    // is not awaited, so the field below takes the new value before the write
                    // finishes, and a failing write is not observed here.
                    Task.Factory.StartNew(() => ParameterService.WriteParameter(DetectionModeO1Address, ((int)value).ToString()));
                }
                else
                {
                    // On "No" the selection is replaced by the mode read from the parameter
                    // service. The extra queued notification fires after the current binding
                    // update has finished, so the combo re-reads the restored value.
                    value = ParameterService.GetCurrentSensorMode();
                    UIDispatcherHelper.InvokeAsync(() => NotifyPropertyChanged(currentDetectionModeEventArgs), DispatcherPriority.Normal); 
                }

                currentDetectionMode = value;
                NotifyPropertyChanged(currentDetectionModeEventArgs);
            }
        }

        /// <summary>
        /// Same confirm, write or revert sequence as CurrentDetectionMode, applied to output 2's
        /// address.
        /// </summary>
        public SensorDetectionMode2 CurrentDetectionMode2
        {
            get { return currentDetectionMode2; }
            set
            {
                if (MessageBoxService.ShowYesNo(String.Format(Translation.ResetSettingsWarningMessage, "#2"), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                {
                    Task.Factory.StartNew(() => ParameterService.WriteParameter(Output2ModeAddress, ((int)value).ToString()));
                }
                else
                {
                    value = ParameterService.GetCurrentSensorMode2();
                    UIDispatcherHelper.InvokeAsync(() => NotifyPropertyChanged(currentDetectionMode2EventArgs), DispatcherPriority.Normal); 
                }

                currentDetectionMode2 = value;
                NotifyPropertyChanged(currentDetectionMode2EventArgs);
            }
        }

        public bool IsDetectionModeVisible
        {
            get { return isDetectionModeVisible; }
            set
            {
                // Notifies only on an actual change, so repeated sensor selections with the same
                // layout raise no event.
                if (isDetectionModeVisible == value)
                    return;
                isDetectionModeVisible = value;
                NotifyPropertyChanged(isDetectionModeVisibleEventArgs);
            }
        }

        public bool IsDetectionMode2Visible
        {
            get { return isDetectionMode2Visible; }
            set
            {
                if (isDetectionMode2Visible == value)
                    return;
                isDetectionMode2Visible = value;
                NotifyPropertyChanged(isDetectionMode2VisibleEventArgs);
            }
        }

        public bool ComboxOutput2IsReadOnly
        {
            get { return comboxOutput2IsReadOnly; }
            set
            {
                if (comboxOutput2IsReadOnly == value)
                    return;
                comboxOutput2IsReadOnly = value;
                NotifyPropertyChanged(comboxOutput2IsReadOnlyEventArgs);  
            }
        }

        #endregion
    }
}
