/*
 * Acts as the shell's main view model. It registers tab and widget view models for view-first
 * lookup, relays the shell's File, Tools, Upload and Download commands to the menu view model, and
 * mirrors the current project's file name and modified flag into the window title through the
 * brand information. The constructor subscribes to parameter, project, communication and shell
 * events; command bindings wait for the shell's Started event because they need its root element.
 * Tab changes and finished measurements queue a switch between the real edit context and a null
 * one, and EditContext returns whichever one the disableUndoRedo flag selects.
 */
namespace MainModulePresentation
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;
    using Cinch;
    using Unity;
    using Unity.Injection;
    using CommonServiceLocator;
    using MainModulePresentation.Service;
    using MainModulePresentation.UnityMvvm;
    using MainModulePresentation.View.Menu;
    using MainModulePresentation.Views.OutputSettings;
    using MainModulePresentation.Views.DetectionSettings;
    using MainModulePresentation.Views.TeachMethodSettings;
    using MainModulePresentation.Views.AdvancedParameters;
    using MainModulePresentation.Views.CAN_J1939_Parameters;
    using MainModulePresentation.Views.NoiseParameters;
    using MainModulePresentation.Views.Graph;
    using MainModulePresentation.Views.Selection;
    using MainModulePresentation.Views.Settings;
    using MainModulePresentation.Views.Analyzer;
    using MainModulePresentation.Views.Measure;
    using MainModulePresentation.Views.Loading;
    using MainModulePresentation.Views;
    using MainModulePresentation.ViewModel;
    using JaldeMex.XXSoftware.Common.Resource;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using ALVATRO.ToolPattern.Parameters;
    using ALVATRO.ToolPattern.Events;
    using ALVATRO.ToolPattern.Presentation;
    using ALVATRO.ToolPattern.Presentation.Data;
    using ALVATRO.ToolPattern.Presentation.Shell;
    using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
    using ALVATRO.ToolPattern.Presentation.UIComposition;
    using ALVATRO.ToolPattern.Presentation.ViewModels;
    using ALVATRO.ToolPattern.Controllers;
    using ALVATRO.ToolPattern.Unity;
    using JaldaVex.Business;

    [System.CLSCompliant(false)]
    public class MainViewModel : ALVATRO.ToolPattern.Presentation.ViewModels.ViewModel, IEditContextAware
    {
        /// <summary>
        /// Built once from the property expressions and reused by every HasModification and
        /// FileName change notification instead of allocating new arguments each time.
        /// </summary>
        public static readonly PropertyChangedEventArgs hasModificationEventArgs = ObservableHelper.CreateArgs<MainViewModel>(x => x.HasModification);
        public static readonly PropertyChangedEventArgs fileNameEventArgs = ObservableHelper.CreateArgs<MainViewModel>(x => x.FileName);

        /// <summary>
        /// These shell services are static, so all instances share them and each new MainViewModel
        /// overwrites them; the command and event handlers below read them from here.
        /// </summary>
        private static IShell _shell;
        private static IViewPort _viewPort;
        private static IBrandInformation _brandInformation;
        private static ICommunicationService _iCommunicationService;
        private static ILogService _logService;
        /// <summary>
        /// Scheduler stopped in OnClosed once the shell has closed.
        /// </summary>
        private ITaskScheduler schedulerService;
        private MenuViewModel menuViewModel;
        /// <summary>
        /// Watches the current project and is replaced by a new observer on each ProjectChanged
        /// that carries a non-null project.
        /// </summary>
        private PropertyObserver<Project> projectObserver;
        private IEditContext editContext;
        /// <summary>
        /// Fallback context that EditContext returns while undo/redo is silent.
        /// </summary>
        private IEditContext nullEditContext;
        private PresentationConductor presentationConductor;
        /// <summary>
        /// Last tab accepted by the CurrentTab setter; it stays null until a non-null tab is set.
        /// </summary>
        private TabViewModelBase currentTab;
        /// <summary>
        /// Cached copies of the project's modified flag and file name; the setters compare against
        /// them, so the title is rewritten only on a real change.
        /// </summary>
        private bool hasModification;
        private string fileName;
        /// <summary>
        /// True while undo/redo should be silent. EditContext reads it, and only
        /// manageContextSwitchForUndoRedo changes it.
        /// </summary>
        private bool disableUndoRedo = false;

        /// <summary>
        /// Calls Initialize first, then captures both edit contexts, registers view models by key,
        /// stores the shell services, and subscribes to the events that drive the title, the device
        /// product values, closing and the undo/redo mode.
        /// </summary>
        public MainViewModel(IViewPort viewPort, IController controller, IShell shell, IUnityContainer container, IMessageBoxService msgBoxService, ISaveFileService saveFileService, IOpenFileService openFileService, IPopupService popupService, IProjectService projectService, IParameterService paramService, ICommunicationService comService, ILogService logService, IComSessionService comSessionService, IUserSettingService settingsService, IViewModelResolver resolver, IConfigurationProvider appSettings, ISoftwareUpdaterService updateService, IBootloaderService bootloaderService, ITaskScheduler scheduler, IUIVisualizerService visualizerService, IBrandInformation brandInformation, IUndoManager undoManager, PresentationConductor presentationConductor, ISutBrickService sutBrickService, ALVATRO.ToolPattern.Parameters.IParametersService TSFparametersService)
            :
            base(controller)
        {
            this.Initialize();
            // The undo manager must be the concrete UndoRedoService, because its edit context is
            // read through this cast, which throws InvalidCastException for any other
            // implementation.
            this.editContext = ((MainModulePresentation.Service.UndoRedoService)undoManager).JaldaVexEditContext;
            // Looked up in the work item by the key TheEditContext.
            this.nullEditContext = this.Controller.WorkItem.GetInstance<IJaldaVexEditContext>("TheEditContext");
            // Used only in manageContextSwitchForUndoRedo to cycle this view model's activation
            // after the undo/redo mode changes.
            this.presentationConductor = presentationConductor;


            //MainModulePresentation using ViewFirstExtension 
            ViewFirstExtension.Controller = controller;
            // Each string is the key under which the type is registered, so views resolving by
            // name must use the same text. Several keys differ from the type names, for example
            // ModeSelectorViewModel is registered as GraphModeSelector and SelectionTabViewModel
            // as SelectionViewModel.
            ViewFirstExtension.RegisterViewModel<UnitLabelViewModel>("UnitLabelViewModel");
            ViewFirstExtension.RegisterViewModel<Views.Graph.GraphLEDViewModel>("GraphLEDViewModel");
            ViewFirstExtension.RegisterViewModel<Views.Graph.GreenLEDViewModel>("GreenLEDViewModel");
            ViewFirstExtension.RegisterViewModel<Views.Graph.YellowLEDOutput1ViewModel>("YellowLEDOutput1ViewModel");
            ViewFirstExtension.RegisterViewModel<Views.Graph.YellowLEDOutput2ViewModel>("YellowLEDOutput2ViewModel");
            ViewFirstExtension.RegisterViewModel<Views.Measure.MeasureViewModel>("MeasureViewModel");
            ViewFirstExtension.RegisterViewModel<Views.Graph.ModeSelectorViewModel>("GraphModeSelector");

            ViewFirstExtension.RegisterViewModel<Views.Graph.GraphWiringImageViewModel>("GraphWiringImageViewModel");
            ViewFirstExtension.RegisterViewModel<SelectionTabViewModel>("SelectionViewModel");
            ViewFirstExtension.RegisterViewModel<SettingsTabViewModel>("SettingsTabViewModel");
            ViewFirstExtension.RegisterViewModel<AnalyzerTabViewModel>("AnalyzerTabViewModel");
            ViewFirstExtension.RegisterViewModel<OutputSettingsTabViewModel>("OutputSettingsTabViewModel");
            ViewFirstExtension.RegisterViewModel<DetectionSettingsTabViewModel>("DetectionSettingsTabViewModel");
            ViewFirstExtension.RegisterViewModel<TeachMethodSettingsTabViewModel>("TeachMethodSettingsViewModel");
            ViewFirstExtension.RegisterViewModel<AdvancedParametersTabViewModel>("AdvancedParametersViewModel");
            ViewFirstExtension.RegisterViewModel<CAN_J1939_ParametersTabViewModel>("CAN_J1939_ParametersViewModel");
            ViewFirstExtension.RegisterViewModel<NoiseParametersTabViewModel>("NoiseParametersViewModel");
            ViewFirstExtension.RegisterViewModel<LoadingViewModel>("LoadingViewModel");
            // Every File, Tools, Upload and Download handler below forwards to the item commands
            // of this menu view model.
            this.menuViewModel = this.Controller.WorkItem.GetInstance<MenuViewModel>();
            this.schedulerService = scheduler;
            _shell = shell;
            // Command bindings need the shell's root element, so they are added in OnShellStarted
            // rather than here.
            _shell.Started += this.OnShellStarted;
            _viewPort = viewPort;
            _brandInformation = brandInformation;
            _iCommunicationService = comService;
            _logService = logService;

            // Pushes the chosen culture and distance unit to the connected device as product
            // values whenever those parameters change. When SutConnect is null, nothing is sent,
            // and parameters other than these two are ignored.
            TSFparametersService.ParameterValueChanged += (sender, args) =>
            {
                if (args.ParameterName == settingsService.CurrentCultureParameter)
                {
                    if (sutBrickService.SutConnect != null)
                    {
                        // The value written is the ToString text of the current setting, placed
                        // under the general group selector.
                        sutBrickService.SutConnect.SetProductValue(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductLanguage, settingsService.CultureALVATRO.ToString());
                    }
                }
                if (args.ParameterName == settingsService.DistanceUnitParameterName)
                {
                    if (sutBrickService.SutConnect != null)
                    {
                        sutBrickService.SutConnect.SetProductValue(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductDistanceUnit, settingsService.DistanceUnitALVATRO.ToString());
                    }
                }
            };
            // Copies the new project's state, then observes the project so that later FileName and
            // HasModification changes reach the title. A null project leaves the previous values
            // and observer in place.
            projectService.ProjectChanged += (sender, args) =>
            {
                if (args.Project != null)
                {
                    this.HasModification = args.Project.HasModification;
                    this.FileName = args.Project.FileName;
                    this.projectObserver = new PropertyObserver<Project>(args.Project);
                    this.projectObserver.RegisterHandler(x => x.FileName, x =>
                    {
                        this.FileName = x.FileName;
                    });

                    this.projectObserver.RegisterHandler(x => x.HasModification, x =>
                    {
                        this.HasModification = x.HasModification;
                    });
                }
            };

            // Closing and closed notifications arrive through the event broker under fixed topic
            // strings. OnClosing can veto the close by setting Cancel on the shared arguments.
            IEventBroker eventBroker = controller.WorkItem.GetService<IEventBroker>();
            eventBroker.RegisterSubscriber<CancelEventArgs>("http://zallanex-electric.com/workbench/shell/closing", this.OnClosing);
            eventBroker.RegisterSubscriber<EventArgs>("http://zallanex-electric.com/workbench/shell/closed", this.OnClosed);

            //Registration PluginService and necessary Events
            container.RegisterSingleton<ToolBarItem, ToolBarSeparator>( "SeparatorCom", new InjectionConstructor(200));
            // Logs a status message when a download or upload finishes. A finished measurement
            // instead queues a new undo/redo mode check for the current tab. Every other action is
            // ignored.
            comService.ActionTerminated += (sender, e) =>
            {
                switch (e.Action)
                {
                    case CommunicationAction.Download:

                        _logService.InsertLog(() => Translation.MainWindowStatusBarDownloadFinishedLbl, LogType.Normal);
                        break;

                    case CommunicationAction.Upload:

                        _logService.InsertLog(() => Translation.MainWindowStatusBarUploadFinishedLbl, LogType.Normal);
                        break;

                    case CommunicationAction.Measure:
                        
                        // Without a running WPF application there is no dispatcher to queue on, so
                        // the mode switch is skipped.
                        if (System.Windows.Application.Current != null)
                        {
                            //Change context here seems to be too early
                            //We are just before changing the behavior from AnalyserMode.
                            //CurrentTab is still in AnalyserTab even
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => manageContextSwitchForUndoRedo(this.CurrentTab)));

                        }
                        break;

                    default:
                        break;
                }
            };
        }

        /// <summary>
        /// Runs only after OnClosing has let the close go ahead.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            this.schedulerService.StopScheduler();
        }

        /// <summary>
        /// Decides whether the shell may close, in a fixed order. The user first confirms the exit,
        /// then a running communication blocks the close, and finally a modified project offers a
        /// save.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            IMessageBoxService messageBoxService = this.Controller.WorkItem.GetInstance<IMessageBoxService>();
            ICommunicationService comService = this.Controller.WorkItem.GetInstance<ICommunicationService>();
            IProjectService projectService = this.Controller.WorkItem.GetInstance<IProjectService>();

            // Answering No to the exit prompt cancels the close at once, and none of the later
            // checks run.
            if (messageBoxService.ShowYesNo(Translation.MainWindowMenuFileExitConfirmationMessage, CustomDialogIcons.Question) == CustomDialogResults.Yes)
            {
                // If another subscriber has already cancelled, nothing further is broadcast or
                // asked.
                if (!e.Cancel)
                {
                    // Colleagues receive the same CancelEventArgs before the communication and
                    // save checks below run.
                    Mediator.Instance.NotifyColleagues("APPLICATION_CLOSING", e);

                    // Any communication state other than None keeps the window open, so a running
                    // transfer is not cut off.
                    if (comService.CurrentState != CommunicationState.None)
                    {
                        messageBoxService.ShowInformation(Translation.MainWindowCommunicationTaskRunningMessage);
                        e.Cancel = true;
                        return;
                    }

                    // The save prompt appears only for an open project with unsaved changes.
                    if (projectService.CurrentProject != null
                        && projectService.CurrentProject.HasModification
                        && messageBoxService.ShowYesNo(Translation.MenuFileExitPendingModificationLossMessage, CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                    {
                        // Save runs synchronously inside the closing handler; declining the save
                        // closes without saving, and a cancelled or failed save keeps the window open.
                        this.menuViewModel.FileSave.ItemCommand.Execute(null);
                        e.Cancel = projectService.CurrentProject.HasModification;
                    }
                }
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs when the shell raises Started and its root exists. It adds the File command
        /// bindings, registers the tool, upload and download commands with the view port, and
        /// extends the shell's own Settings and About bindings.
        /// </summary>
        private void OnShellStarted(object sender, EventArgs e)
        {
            ////
            // Desactivate default commands
            ////

            System.Windows.Input.CommandBinding fileNewCommandBinding = new System.Windows.Input.CommandBinding(ALVATRO.ToolPattern.Presentation.Shell.ShellCommands.New, this.FileNewExecuted, this.FileNewCanExecuted);
            // Bindings on the root route the shell's New, Open, Save and Print commands to the
            // menu view model.
            _shell.Root.CommandBindings.Add(fileNewCommandBinding);

            System.Windows.Input.CommandBinding fileOpenCommandBinding = new System.Windows.Input.CommandBinding(ALVATRO.ToolPattern.Presentation.Shell.ShellCommands.Open, this.FileOpenExecuted, this.FileOpenCanExecuted);
            _shell.Root.CommandBindings.Add(fileOpenCommandBinding);

            System.Windows.Input.CommandBinding fileSaveCommandBinding = new System.Windows.Input.CommandBinding(ALVATRO.ToolPattern.Presentation.Shell.ShellCommands.Save, this.FileSaveExecuted, this.FileSaveCanExecuted);
            _shell.Root.CommandBindings.Add(fileSaveCommandBinding);

            System.Windows.Input.CommandBinding filePrintCommandBinding = new System.Windows.Input.CommandBinding(ALVATRO.ToolPattern.Presentation.Shell.ShellCommands.Print, this.FilePrintExecuted, this.FilePrintCanExecuted);
            _shell.Root.CommandBindings.Add(filePrintCommandBinding);

            // The view port is fetched again from the work item, replacing the one stored by the
            // constructor.
            _viewPort = this.Controller.WorkItem.GetService<IViewPort>();

            //Create factory settings commands
            _viewPort.AddCommand(MainModulePresentation.MenuButton.FactorySettingsItem.FactorySettingsItemALVATROCommand);
            // Each custom command gets a CanExecute handler and an Executed handler that forward
            // to the matching menu item.
            MainModulePresentation.MenuButton.FactorySettingsItem.FactorySettingsItemALVATROCommand.CanExecuteEvent += this.ToolFactorySettingsCanExecuted;
            MainModulePresentation.MenuButton.FactorySettingsItem.FactorySettingsItemALVATROCommand.ExecutedEvent += this.ToolFactorySettingsExecuted;

            //Create X-Box firmware update commands
            _viewPort.AddCommand(MainModulePresentation.MenuButton.XXBoxFirmwareUpdateItem.XXBoxFirmwareUpdateItemALVATROCommand);
            MainModulePresentation.MenuButton.XXBoxFirmwareUpdateItem.XXBoxFirmwareUpdateItemALVATROCommand.CanExecuteEvent += this.ToolXXBoxFirmwareUpdateCanExecuted;
            MainModulePresentation.MenuButton.XXBoxFirmwareUpdateItem.XXBoxFirmwareUpdateItemALVATROCommand.ExecutedEvent += this.ToolXXBoxFirmwareUpdateExecuted;

            //Create Software update commands
            _viewPort.AddCommand(MainModulePresentation.MenuButton.SoftwareUpdateItem.SoftwareUpdateItemALVATROCommand);
            MainModulePresentation.MenuButton.SoftwareUpdateItem.SoftwareUpdateItemALVATROCommand.CanExecuteEvent += this.ToolSoftwareUpdateCanExecuted;
            MainModulePresentation.MenuButton.SoftwareUpdateItem.SoftwareUpdateItemALVATROCommand.ExecutedEvent += this.ToolSoftwareUpdateExecuted;

            // Scans every binding on the root, including the four just added, to find the Settings
            // and About bindings.
            foreach (System.Windows.Input.CommandBinding commandBinding in _shell.Root.CommandBindings)
            {
                if (commandBinding.Command == ALVATRO.ToolPattern.Presentation.Shell.ShellCommands.Settings)
                {
                    // Adds the idle-communication rule from SettingsCanExecuted.
                    commandBinding.CanExecute += this.SettingsCanExecuted;
                }
                else
                {
                    if (commandBinding.Command == ALVATRO.ToolPattern.Presentation.Shell.ShellCommands.About)
                    {
                        RoutedCommand helpablerRoutedCommand = (RoutedCommand)commandBinding.Command;
                        // The F8 gesture goes onto the About command itself, so it applies
                        // wherever that command is bound.
                        helpablerRoutedCommand.InputGestures.Add(new KeyGesture(Key.F8, ModifierKeys.None, "F8"));
                        commandBinding.Command = helpablerRoutedCommand;
                        // About follows the same rule as Settings and is disabled while
                        // communication runs.
                        commandBinding.CanExecute += this.AboutCanExecuted;
                    }
                }
            }

            //Create download commands
            _viewPort.AddCommand(MainModulePresentation.MenuButton.DownloadButton.DownloadButtonALVATROCommand);
            MainModulePresentation.MenuButton.DownloadButton.DownloadButtonALVATROCommand.CanExecuteEvent += this.DownloadButtonCanExecuted;
            MainModulePresentation.MenuButton.DownloadButton.DownloadButtonALVATROCommand.ExecutedEvent += this.DownloadButtonExecuted;

            //Create upload commands
            _viewPort.AddCommand(MainModulePresentation.MenuButton.UploadButton.UploadButtonALVATROCommand);
            MainModulePresentation.MenuButton.UploadButton.UploadButtonALVATROCommand.CanExecuteEvent += this.UploadButtonCanExecuted;
            MainModulePresentation.MenuButton.UploadButton.UploadButtonALVATROCommand.ExecutedEvent += this.UploadButtonExecuted;
            // Start Scanning for USB Devices
            this.Controller.WorkItem.GetService<IUsbNotificationService>().Start();
        }

        /// <summary>
        /// Each CanExecuted and Executed pair below passes the routed parameter straight to the
        /// menu item's command, so the enabling rules live in the menu view model.
        /// </summary>
        private void FileNewCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.menuViewModel.FileNew.ItemCommand.CanExecute(e.Parameter);
        }

        private void FileNewExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.menuViewModel.FileNew.ItemCommand.Execute(e.Parameter);
        }

        private void FileOpenCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.menuViewModel.FileOpen.ItemCommand.CanExecute(e.Parameter);
        }

        private void FileOpenExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.menuViewModel.FileOpen.ItemCommand.Execute(e.Parameter);
        }

        private void FileSaveCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.menuViewModel.FileSave.ItemCommand.CanExecute(e.Parameter);
        }

        private void FileSaveExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.menuViewModel.FileSave.ItemCommand.Execute(e.Parameter);
        }

        private void FilePrintCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.menuViewModel.FilePrint.ItemCommand.CanExecute(e.Parameter);
        }

        private void FilePrintExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.menuViewModel.FilePrint.ItemCommand.Execute(e.Parameter);
        }

        private void ToolFactorySettingsCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.menuViewModel.ToolsFactorySettings.ItemCommand.CanExecute(e.Parameter);
        }

        private void ToolFactorySettingsExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.menuViewModel.ToolsFactorySettings.ItemCommand.Execute(e.Parameter);
            // Makes the command query CanExecute again right after the action, so the button
            // reflects any state the action changed.
            MainModulePresentation.MenuButton.FactorySettingsItem.FactorySettingsItemALVATROCommand.RaiseCanExecuteChanged();
        }

        private void ToolXXBoxFirmwareUpdateCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.menuViewModel.ToolsXXBoxFirmwareUpdate.ItemCommand.CanExecute(e.Parameter);
        }

        private void ToolXXBoxFirmwareUpdateExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.menuViewModel.ToolsXXBoxFirmwareUpdate.ItemCommand.Execute(e.Parameter);
            // Same re-query as for factory settings.
            MainModulePresentation.MenuButton.XXBoxFirmwareUpdateItem.XXBoxFirmwareUpdateItemALVATROCommand.RaiseCanExecuteChanged();
        }

        private void ToolSoftwareUpdateCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.menuViewModel.ToolsSoftwareUpdate.ItemCommand.CanExecute(e.Parameter);
        }

        private void ToolSoftwareUpdateExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.menuViewModel.ToolsSoftwareUpdate.ItemCommand.Execute(e.Parameter);
            // Same re-query after a software update action.
            MainModulePresentation.MenuButton.SoftwareUpdateItem.SoftwareUpdateItemALVATROCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Enabled only when the communication service reports CommunicationState.None; for
        /// example, Settings is disabled during a download.
        /// </summary>
        private void SettingsCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _iCommunicationService.CurrentState == CommunicationState.None;
        }

        private void AboutCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _iCommunicationService.CurrentState == CommunicationState.None;
        }

        private void UploadButtonCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.menuViewModel.Upload.ItemCommand.CanExecute(e.Parameter);
        }

        private void UploadButtonExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.menuViewModel.Upload.ItemCommand.Execute(e.Parameter);
            // Re-queries the upload button's state after running it.
            MainModulePresentation.MenuButton.UploadButton.UploadButtonALVATROCommand.RaiseCanExecuteChanged();
        }

        private void DownloadButtonCanExecuted(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.menuViewModel.Download.ItemCommand.CanExecute(e.Parameter);
        }

        private void DownloadButtonExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.menuViewModel.Download.ItemCommand.Execute(e.Parameter);
            // Re-queries the download button's state after running it.
            MainModulePresentation.MenuButton.DownloadButton.DownloadButtonALVATROCommand.RaiseCanExecuteChanged();
        }       

        #region ViewModels
        /// <summary>
        /// Setting a non-null tab always queues an undo/redo mode check, even when the same tab is
        /// set again. Only a different tab is stored, refreshed if it implements IRefreshableView,
        /// and announced to the help panel. Null is ignored and keeps the current tab.
        /// </summary>
        public virtual TabViewModelBase CurrentTab
        {
            get { return this.currentTab; }
            set
            {
                if (value != null)
                {
                    // Used of begin invoke : in order to execute this function after control life cycle.
                    // This was made in order to correct many undo Overthrow.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => manageContextSwitchForUndoRedo(value)));

                    // if currentTab is not initialized or the same, do nothing
                    if (this.currentTab == value)
                    {
                        // This return comes after the BeginInvoke, so reselecting the current tab
                        // still re-evaluates the undo/redo mode.
                        return;
                    }
                    this.currentTab = value;

                    // useful for views that have some work to do, because the IRefreshableView design pattern has been disable by a wpf framework better suited to MVVM design pattern : the dependency properties
                    if (this.currentTab is IRefreshableView)
                    {
                        ((IRefreshableView)this.currentTab).RefreshView();
                    }

                    // A tab without a help page leaves the help panel on its previous page.
                    if ((value != null) && (!string.IsNullOrEmpty(value.HelpPage)))
                    {
                        Mediator.Instance.NotifyColleagues<string>("SHOW_HELP_IN_PANEL", value.HelpPage);
                    }
                }
            }
        }

        #endregion

        #region Model

        /// <summary>
        /// Get the HasModification property
        /// </summary>
        public bool HasModification
        {
            get
            {
                return this.hasModification;
            }

            // Rewrites the window title through the brand information. With fileName "demo.prj",
            // setting true gives "demo.prj*" and setting false gives "demo.prj" again. An equal
            // value returns early with no notification.
            set
            {
                if (this.hasModification == value)
                {
                    return;
                }

                this.hasModification = value;

                if (this.hasModification)
                {
                    _brandInformation.ProjectName = $"{this.fileName}{"*"}";
                }
                else
                {
                    _brandInformation.ProjectName = this.fileName;
                }

                this.OnPropertyChanged(hasModificationEventArgs);
            }
        }

        /// <summary>
        /// Get the FileName property
        /// </summary>
        public string FileName
        {
            get
            {
                return this.fileName;
            }

            set
            {
                if (this.fileName == value)
                {
                    return;
                }

                this.fileName = value;

                // The title becomes the bare file name here regardless of the modified flag; only
                // the HasModification setter adds the star.
                _brandInformation.ProjectName = this.fileName;

                this.OnPropertyChanged(fileNameEventArgs);
            }
        }

        #endregion

        /// <summary>
        /// Get the single instance of the EditContext
        /// A null EditContext if a Communication is on going to avoid to create an entire command when it is useless
        /// </summary>
        public IEditContext EditContext
        {
            // The context is chosen on every get, so a caller holding an earlier result keeps
            // whichever context was current at that time.
            get
            {
                if (this.disableUndoRedo)
                {
                    return this.nullEditContext;
                }
                else
                {
                    return this.editContext;
                }
            }
        }

        /// <summary>
        ///  Manage the switch of context between and sftool and the sdk.  
        ///  It is done in this class because it observe the differentiate new tab and command exec.
        /// </summary>
        private void manageContextSwitchForUndoRedo(TabViewModelBase newTab)
        {
            // Compares type names only, so any class named SettingsTabViewModel counts as the
            // settings tab. Any other tab, or any tab while an analysis runs, makes undo/redo
            // silent. For example, moving from settings to the analyzer tab sets the flag to true,
            // and returning to settings with no analysis running clears it.
            if (!newTab.GetType().Name.Equals(typeof(SettingsTabViewModel).Name) || _iCommunicationService.AnalyzerInProgress)
            {
                disableUndoRedo = true;  // Go into silent Mode
            }
            else // settingtab and analyser mode not in progress
            {
                if (disableUndoRedo != false)
                {
                    disableUndoRedo = false;
                }
                else
                {
                    // Edit mode is already on, so the conductor is not cycled.
                    return; // Already in edit mode
                }
            }

            // Reached whenever the flag is set to true, even if it was already true, or has just
            // been cleared. Deactivating and then activating this view model under the Main key
            // runs its activation again with the new mode; if the conductor does not hold it under
            // that key, this step is skipped.
            if (presentationConductor.Contains("Main", this))
            {
                presentationConductor.Deactivate("Main", this);
                presentationConductor.Activate("Main", this);
            }
        }

    }
}
