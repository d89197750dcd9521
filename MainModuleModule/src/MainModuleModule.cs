/*
 * Wires up the application's main module in a dependency-injection container and runs its startup
 * and shutdown. The module's Configure first registers the business services in the work item's
 * container and then hands over to the base configuration, which builds the root controller. That
 * controller registers the presentation services, shared view models and three screens, then on
 * Start adds toolbar items and menu extensions and runs the screen controllers on the UI thread.
 * When the shell starts it maximizes the window, reports start statistics and opens or creates a
 * project; on dispose it reports the runtime and ends the process. The two small classes at the
 * end are a property holder and an empty metadata subclass.
 */
using System;
using JaldaVex.Business;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Modularity;
using ALVATRO.ToolPattern.Presentation;
using ALVATRO.ToolPattern.Presentation.Shell;
using ALVATRO.ToolPattern.Presentation.ViewModels;
using ALVATRO.ToolPattern.WorkItems;
using ALVATRO.ToolPattern.Presentation.Data;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using System.Windows;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Localization;
using System.IO;
using Prism.Regions;
using Unity;
using Unity.Injection;
using ALVATRO.ToolPattern.Presentation.ScreenControllers;
using ALVATRO.ToolPattern.Controllers;
using JaldaVex.Utility.UndoRedo;
using JaldaVex.Business.Interfaces;
using ALVATRO.ToolPattern.Unity;
using ALVATRO.ToolPattern.Presentation.UIComposition;
using System.Windows.Threading;
using ALVATRO.ToolPattern.Parameters;
using System.Globalization;
using System.Diagnostics;
using Cinch;
using CommonServiceLocator;
using JaldeMex.XXSoftware.BusinessLogic;
using JaldeMex.XXSoftware.BusinessModel.DataAccess;
using JaldeMex.XXSoftware.DataAccess;
using MainModulePresentation;
using MainModulePresentation.MenuButton;
using MainModulePresentation.Service;
using MainModulePresentation.View.Menu;
using MainModulePresentation.ViewModel;
using MainModulePresentation.Views.Graph;

namespace MainModuleModule
{
    /// <summary>
    /// Module entry point; it adds nothing to the base module beyond registering the business
    /// services.
    /// </summary>
    [Module]
    public class MainModuleModule : Module
    {        
        #region Constructors.
		public MainModuleModule(ModuleContext context)
			: base(context)
		{

		}
		#endregion

        /// <summary>
        /// The root controller takes the user settings in its constructor, so the business
        /// services are registered before it is built.
        /// </summary>
        public override void Configure()
        {
            // Registration must come first because base.Configure builds objects that resolve
            // these services from the same container.
            RegisterBusinessServices(Context.WorkItem.Container);
            base.Configure();
        }

        /// <summary>
        /// The business services (008) and the catalogue (010), one instance each.
        /// </summary>
        public static void RegisterBusinessServices(IUnityContainer container)
        {
            // Each RegisterSingleton call makes the container hand out one shared instance per
            // registration, created on first resolve.
            container.RegisterSingleton<IUnitOfWork, EntityFrameworkUnitOfWork>();
            container.RegisterSingleton<IConfigurationProvider, ConfigurationProvider>();
            container.RegisterSingleton<ISutBrickService, SutBrickService>();
            // SettingPanelView asks the service locator for the class itself.
            container.RegisterSingleton<UserSettingService>();
            // This maps the interface onto the class, so resolving the interface goes through the
            // class registration above rather than a separate one.
            container.RegisterType<IUserSettingService, UserSettingService>();
            container.RegisterSingleton<ICommunicationService, CommunicationService>();
            container.RegisterSingleton<IBootloaderService, BootloaderService>();
            container.RegisterSingleton<IComPortSelectorService, ComPortSelectorService>();
            container.RegisterSingleton<IProjectService, ProjectService>();
            container.RegisterSingleton<IParameterService, ParameterService>();
            container.RegisterSingleton<IAnalyzerRecordService, AnalyzerRecordService>();
            container.RegisterSingleton<ISensorSearchService, SensorSearchService>();
            container.RegisterSingleton<ISoftwareUpdaterService, SoftwareUpdaterService>();
            container.RegisterSingleton<IUsbNotificationService, UsbNotificationService>();
        }
    }

    /// <summary>
    /// Root controller of the work item: it registers the UI pieces, starts the screens and handles
    /// shell start, language changes and shutdown.
    /// </summary>
    public class RootWorkItemController : WorkItemController
    {        
		
        #region Attributes


        /// <summary>
        /// These three fields are set only in StartUIThread and are disposed together in Dispose.
        /// </summary>
        private SingleScreenController screenControllerMain;
        private CompositeController screenControllerHelpPanel;
        private SingleScreenController screenControllerStatusBar;
        private IShell shell;
        private IPresentationConductor presentationconductor;
        private IParametersService TSFparametersService;
        /// <summary>
        /// Measures the session length; it is restarted in the constructor and read once at
        /// shutdown for the runtime statistics.
        /// </summary>
        private Stopwatch _stopwatch = new Stopwatch();

        #endregion

        #region Constructors.
		/// <summary>
		/// The shell and the parameters service are kept for later use; the event subscriptions
		/// below tie this controller's lifetime to both.
		/// </summary>
		public RootWorkItemController(WorkItem workItem,IShell shell,IPresentationConductor presentationconductor, IParametersService TSFparametersService,IUserSettingService userSettingService)
			: base(workItem)
		{
			this.shell = shell;
            this.presentationconductor = presentationconductor;
            this.TSFparametersService = TSFparametersService;
			// Shell_Started unsubscribes itself, so this handler runs for the first Started event
			// only.
			this.shell.Started += this.Shell_Started;
            this.TSFparametersService.ParameterValueChanged += OnTfsPameterValueChanged;
            _stopwatch.Restart();
		}
		#endregion

		#region Methods.
		/// <summary>
		/// Queues the startup work at Loaded priority, so it runs after pending normal,
		/// data-binding and render work on the UI thread, once the window has been laid out.
		/// </summary>
		void Shell_Started(object sender, EventArgs e)
		{
			//Some actions after shell is initialized.
            UIDispatcher.Current.InvokeAsync(() =>
                {
                    shell.Root.WindowState = WindowState.Maximized;
                    //Connect the vusial status with the tool state
                    ViewModel mainViewModel = WorkItem.GetInstance<ViewModel>("MainViewModel");
                    // Deactivating and then reactivating the main view model makes it run its
                    // activation again now that the shell exists; nothing happens if it is not in
                    // the Main region.
                    if(presentationconductor.Contains("Main", mainViewModel))
                    {
                        presentationconductor.Deactivate("Main", mainViewModel);
                        presentationconductor.Activate("Main", mainViewModel);
                    }
                    
                    // The statistics below are sent only when InitializeSutConnect leaves a
                    // connection in SutConnect; with null the start counter and settings are
                    // skipped.
                    ISutBrickService sutBrickService = WorkItem.GetInstance<ISutBrickService>();
                    IUserSettingService userSettingService = this.WorkItem.GetService<IUserSettingService>();
                   //Initialize SutConnect and product counters.
                    sutBrickService.InitializeSutConnect();
                    if (!(sutBrickService.SutConnect == null))
                    {
                        // Adds 1 to the start counter and records the current language and
                        // distance unit as text.
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductStartCounter, 1);
                        sutBrickService.SutConnect.SetProductValue(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductLanguage, userSettingService.CultureALVATRO.ToString());                        
                        sutBrickService.SutConnect.SetProductValue(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductDistanceUnit, userSettingService.DistanceUnitALVATRO.ToString());
                    }
                   //Create a new Project or open project set as a program argument:
                    IProjectService projectService = WorkItem.GetInstance<IProjectService>();
                    // Element 0 of the command-line arguments is the program path, so element 1 is
                    // the first user argument. For example, "App.exe C:\a.prj" opens C:\a.prj if
                    // that file exists; with no argument or a missing file a new project is
                    // created.
                    String[] arguments = Environment.GetCommandLineArgs();
                    if(arguments.Length >= 2 && File.Exists(arguments[1]))
                    {
                        projectService.OpenProject(arguments[1]); 
                    }
                    else
                    {
                        projectService.CreateNewProject();
                    }
                }, DispatcherPriority.Loaded
            );

            // Runs right after the lambda is queued, before that lambda executes.
            shell.Started -= this.Shell_Started;

	}
        /// <summary>
        /// Reacts only to the culture parameter: it reads the new value for the "User" scope,
        /// applies it as the application language and refreshes the GUI text.
        /// </summary>
        void OnTfsPameterValueChanged(object sender, ALVATRO.ToolPattern.Parameters.ParameterValueChangedEventArgs e)
        {
            // Any exception from resolving the service, parsing the culture name or refreshing the
            // GUI is swallowed, so a bad value leaves the language unchanged.
            try
            {
                // Skips the work when the work item has no container left.
                if(WorkItem.Container != null)
                {
                    IUserSettingService userSettingService = WorkItem.GetService<IUserSettingService>();
                    if (e.ParameterName == userSettingService.CurrentCultureParameter)
                    {
                        userSettingService.ApplicationLanguage = CultureInfo.GetCultureInfo(TSFparametersService.GetValue<string>(userSettingService.CurrentCultureParameter, "User"));
                        userSettingService.RefreshCultureGUI();
                    }
                }
                
            }
            catch
            {
                //Ignore
            }   
              
        }  

        /// <summary>
        /// Registers what the screens resolve: the presentation services, the shared view models
        /// and the three screens with their controllers.
        /// </summary>
        protected override void Configure()
        {
            // Base configuration runs first; the registrations below add to the container it
            // leaves.
            base.Configure();
            IUnityContainer container = WorkItem.Container;
            // The services below take the controller of the module's work item; the setting
            // panels reach the user settings through the service locator.
            container.RegisterInstance<IController>(this);
            // The lambda resolves the locator from the work item each time the static locator is
            // asked, not once at this call.
            ServiceLocator.SetLocatorProvider(() => WorkItem.GetInstance<IServiceLocator>());

            // Services registered as singletons here are shared by every screen that resolves
            // them.
            container.RegisterSingleton<IViewModelResolver, ViewModelResolver>();
            container.RegisterSingleton<ILogService, FeedbackLogService>();
            container.RegisterSingleton<IPopupService, ZallanexPopupService>();
            container.RegisterSingleton<IComSessionService, ComSessionService>();
            container.RegisterSingleton<ITaskScheduler, QuartzTaskScheduler>();
            container.RegisterSingleton<IFolderBrowserService, FolderBrowserService>();
            // A new edit context at each request: the undo service keeps the one it got, the main
            // view model hands out another, empty one while undo is off.
            container.RegisterType<IJaldaVexEditContext, JaldaVexEditContext>("TheEditContext");
            // Resolved once, so the undo service keeps the first edit context it receives.
            container.RegisterSingleton<IUndoManager, UndoRedoService>();
            container.RegisterSingleton<MainModulePresentation.HelpPanel.HelpService>();
            container.RegisterSingleton<IMessageBoxService, SensorMessageBoxService>();
            container.RegisterSingleton<IOpenFileService, OpenFileService>();
            container.RegisterSingleton<ISaveFileService, SaveFileService>();
            container.RegisterSingleton<IUIVisualizerService, UIVisualizerService>();

            // One graph, one target and one menu, shared by the tabs that show them.
            container.RegisterSingleton<GraphViewModel>(ViewModelNames.GraphViewModel);
            container.RegisterSingleton<TargetViewModel>(ViewModelNames.GraphTargetViewModel);
            container.RegisterSingleton<MenuViewModel>();

            // Each screen: its view model and its view under one name, and the controller that
            // shows them in a region of the shell.
            container.RegisterSingleton<ViewModel, MainViewModel>("MainViewModel");
            // Registered under the same name as its view model; the screen controller uses the
            // ScreenName to find both.
            container.RegisterType<FrameworkElement, MainView>("MainViewModel");
            // The injected properties tell this controller which shell region to fill ("Main") and
            // which named view model and view to show.
            container.RegisterSingleton<SingleScreenController>("MainScreenController",
                new InjectionProperty("RegionName", "Main"), new InjectionProperty("ScreenName", "MainViewModel"));
            // The help and status bar view models use RegisterType, so each resolve creates a new
            // instance, unlike the main view model.
            container.RegisterType<ViewModel, HelpPanelViewModel>("HelpPanelViewModel");
            container.RegisterType<FrameworkElement, HelpPanelView>("HelpPanelViewModel");
            container.RegisterSingleton<SingleScreenController>("HelpPanelScreenController",
                new InjectionProperty("RegionName", "Help"), new InjectionProperty("ScreenName", "HelpPanelViewModel"));
            // The help tab is a composite controller built from the work item and an array whose
            // only element is the help screen controller singleton.
            container.RegisterSingleton<CompositeController>("HelpTabCC", new InjectionConstructor(
                new ResolvedParameter<WorkItem>(),
                new ResolvedArrayParameter<Controller>(new ResolvedParameter<SingleScreenController>("HelpPanelScreenController"))));
            container.RegisterType<ViewModel, StatusBarViewModel>("StatusBarViewModel");
            container.RegisterType<FrameworkElement, StatusBarView>("StatusBarViewModel");
            container.RegisterSingleton<SingleScreenController>("StatusBarScreenController",
                new InjectionProperty("RegionName", "StatusBar"), new InjectionProperty("ScreenName", "StatusBarViewModel"));
        }

        /// <summary>
        /// Invoke is synchronous, so Start returns only after StartUIThread has finished on the UI
        /// thread, where the toolbar items and views must be created.
        /// </summary>
        protected override void Start()
        {
			base.Start();

			UIDispatcher.Current.Invoke(new Action(() =>
				{
					this.StartUIThread();
				}));       
        }
        
        /// <summary>
        /// Builds the toolbar buttons and menu extensions, copies the startup language, then runs
        /// the three screen controllers in order: main, help panel, status bar.
        /// </summary>
        protected void StartUIThread()
        {  
           
            //Register the UndoRedo Button because it has no status/view
            WorkItem.Container.RegisterSingleton<ToolBarItem, UndoStackButton>("UndoStackButton",
                new InjectionConstructor(
                    new ExtensionPointInjectionValue
                    (
                        typeof(IExtensionPoint<ToolBarMenuButtonItem>), typeof(ToolBarMenuButtonItem), UndoStackButton.ExtensionContract
                    ),
                    new ResolvedParameter<IRegionManager>(),
			        new ResolvedParameter<ILocalizationProvider>(),			
			        new ResolvedParameter<IExtensibilityManager>(),
			        5
                )
            );
            // Resolving the button right after registering it creates it now; no other code here
            // asks for it.
            WorkItem.GetInstance<ToolBarItem>("UndoStackButton");    
            // Same pattern as the undo button, with the redo button's own extension contract.
            WorkItem.Container.RegisterSingleton<ToolBarItem, RedoStackButton>("RedoStackButton", new InjectionConstructor(
                new ExtensionPointInjectionValue(typeof(IExtensionPoint<ToolBarMenuButtonItem>), typeof(ToolBarMenuButtonItem), RedoStackButton.ExtensionContract),
                new ResolvedParameter<IRegionManager>(), new ResolvedParameter<ILocalizationProvider>(), new ResolvedParameter<IExtensibilityManager>(), 5));
            WorkItem.GetInstance<ToolBarItem>("RedoStackButton");
            // Download and upload beside the communication separator; factory settings in the
            // Tools menu, the firmware and software updates in the Help menu.
            WorkItem.Container.RegisterSingleton<ToolBarItem, DownloadButton>("DownloadButton");
            WorkItem.Container.RegisterSingleton<ToolBarItem, UploadButton>("UploadButton");
            // Each definition holds a factory lambda, so the menu items are resolved only when the
            // extension manager calls it. The last two definitions share one contract.
            WorkItem.GetInstance<IExtensibilityManager>().Register(new ExtensionCatalog(
                new ExtensionDefinition("http://zallanex-electric.com/workbench/shell/tools", () => WorkItem.GetInstance<FactorySettingsItem>()),
                new ExtensionDefinition("http://zallanex-electric.com/workbench/shell/help", () => WorkItem.GetInstance<XXBoxFirmwareUpdateItem>()),
                new ExtensionDefinition("http://zallanex-electric.com/workbench/shell/help", () => WorkItem.GetInstance<SoftwareUpdateItem>())));
            IUserSettingService userSettingService = WorkItem.GetService<IUserSettingService>();
            // Copies the language that was active at startup into CultureALVATRO, which is later
            // reported in the start statistics.
            userSettingService.CultureALVATRO = userSettingService.ApplicationLanguage;
            
            // The controllers are kept in fields so Dispose can release them at shutdown.
            screenControllerMain = WorkItem.GetInstance<SingleScreenController>("MainScreenController");
			screenControllerMain.Execute();

            screenControllerHelpPanel = WorkItem.GetInstance<CompositeController>("HelpTabCC");
            screenControllerHelpPanel.Execute();

            screenControllerStatusBar = WorkItem.GetInstance<SingleScreenController>("StatusBarScreenController");
            screenControllerStatusBar.Execute();

        }

        
        /// <summary>
        /// Never blocks shutdown.
        /// </summary>
        public override bool CanDispose()
        {
            return true;
        }
        /// <summary>
        /// Exit the application and stop all process on the application
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // All cleanup runs only on explicit disposal.
            if (disposing)
            {
                try
                {
                    // The runtime statistics use the elapsed time in seconds: for example 90500 ms
                    // gives 90.5, which is added to the runtime counter and fed to the
                    // min/max/average value.
                    ISutBrickService sutBrickService = WorkItem.GetInstance<ISutBrickService>();
                    _stopwatch.Stop();
                    if (!(sutBrickService.SutConnect == null))
                    {
                        sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductRuntimeCounter, _stopwatch.ElapsedMilliseconds / 1000d);
                        sutBrickService.SutConnect.UpdateProductMinMaxAvgValue(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductRuntimeMinMaxAvg, _stopwatch.ElapsedMilliseconds / 1000d);

                    }
                    // The connection is released after the statistics are sent, whether or not
                    // SutConnect was set.
                    if(!(sutBrickService == null))
                    {
                        sutBrickService.DisposeSutConnect();
                    }        
                }
                catch
                {
                    //Ignore
                }
                
                // The screen controllers are disposed in the order help panel, main, status bar,
                // then the view port.
                screenControllerHelpPanel.Dispose();
                screenControllerMain.Dispose();
                screenControllerStatusBar.Dispose();
                 WorkItem.GetService<IViewPort>().Dispose();
                //Enforce application to be closed forcibly
                System.Environment.Exit(1);
            }
            base.Dispose(disposing);
        }
        #endregion         
    }
    /// <summary>
    /// Holds the presentation conductor and edit context; setPresentationConductor writes the same
    /// field as the PresentationConductor setter.
    /// </summary>
    public class ToolContext : IToolContext
    {
        private IPresentationConductor presentationConductor;
        public IPresentationConductor PresentationConductor
        {
            get { return presentationConductor; }
            set { presentationConductor = value; }
        }
        private IEditContext editContext;
        public IEditContext EditContext
        {
            get { return editContext; }
            set { editContext = value; }
        }
        public void setPresentationConductor(IPresentationConductor pc)
        {
            presentationConductor = pc;
        }

    }

    /// <summary>
    /// Adds nothing to ViewPortMetadata; it serves as a separate type name only.
    /// </summary>
    public class ToolMetadata : ViewPortMetadata
    {
    
    }
}
