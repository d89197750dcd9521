using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;
using ALVATRO.ToolPattern.Client.About;
using ALVATRO.ToolPattern.Configuration;
using ALVATRO.ToolPattern.Events;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Hosting;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Modularity;
using ALVATRO.ToolPattern.Parameters;
using ALVATRO.ToolPattern.Presentation.Dialogs;
using ALVATRO.ToolPattern.Presentation.Shell;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using ALVATRO.ToolPattern.Presentation.UIComposition;
using ALVATRO.ToolPattern.WorkItems;
using ALVATRO.Workbench.Shell.ToolBars;
using CommonServiceLocator;
using Prism.Regions;
using Unity;
using Module = ALVATRO.ToolPattern.Modularity.Module;

namespace ALVATRO.Workbench.Hosting
{
    /// <summary>
    /// Runs the workbench: builds the container with the shell's services, runs the bootstrap
    /// parts, loads the modules named in the configuration, configures and starts their root
    /// controllers, shows the shell, and disposes the controllers when the shell closes.
    /// </summary>
    public class WorkbenchHost
    {
        public const string ClosingTopic = "http://zallanex-electric.com/workbench/shell/closing";
        public const string ClosedTopic = "http://zallanex-electric.com/workbench/shell/closed";
        private const string ResourcePrefix = "resource:";

        private readonly NameValueCollection settings;
        private List<Module> modules = new List<Module>();

        public WorkbenchHost(NameValueCollection settings)
        {
            this.settings = settings;
            Container = new UnityContainer();
            WorkItem = new WorkItem(Container);
        }

        public IUnityContainer Container { get; }

        public WorkItem WorkItem { get; }

        /// <summary>
        /// The module assemblies named (';'-separated) in the "Modules" setting, in load order.
        /// </summary>
        public static string[] ModuleAssemblies(NameValueCollection settings)
        {
            return (settings["Modules"] ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToArray();
        }

        /// <summary>
        /// Makes every module of the given assemblies (each class deriving from Module), in order,
        /// each with a work item of its own over a child container of the given one: what a module
        /// registers stays its own, and it still reaches the host's services.
        /// </summary>
        public static List<Module> LoadModules(WorkItem workItem, IEnumerable<Assembly> assemblies)
        {
            return assemblies.SelectMany(a => a.GetTypes()
                    .Where(t => !t.IsAbstract && typeof(Module).IsAssignableFrom(t))
                    .Select(t => (Module)Activator.CreateInstance(t, new ModuleContext(ChildWorkItem(workItem), a))))
                .ToList();
        }

        private static WorkItem ChildWorkItem(WorkItem parent)
        {
            var workItem = new WorkItem(parent.Container.CreateChildContainer());
            workItem.Container.RegisterInstance(workItem);
            return workItem;
        }

        /// <summary>
        /// Runs every IBootstrap part of the assemblies; one that configures the container is
        /// handed the container.
        /// </summary>
        public void RunBootstraps(IEnumerable<Assembly> assemblies)
        {
            foreach (Type type in assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.IsAbstract && typeof(IBootstrap).IsAssignableFrom(t)))
            {
                (Activator.CreateInstance(type, true) as IConfigure<IUnityContainer>)?.Configure(Container);
            }
        }

        /// <summary>
        /// Start of the workbench, on the user-interface thread.
        /// </summary>
        public void Run(Assembly application)
        {
            RegisterServices();
            // The shell comes first: its regions must exist before any screen is shown.
            var shell = Container.Resolve<ShellWindow>();
            Assembly[] moduleAssemblies = ModuleAssemblies(settings).Select(Assembly.Load).ToArray();
            RunBootstraps(new[] { application }.Concat(moduleAssemblies));
            // The About entry of the Help menu is the menu item the bootstrap registered.
            Container.Resolve<IExtensibilityManager>().Register(new ExtensionCatalog(
                new ExtensionDefinition(HelpMenuButton.ExtensionContract, () => Container.Resolve<ToolBarMenuButtonItem>("AboutMenuItem"))));

            modules = LoadModules(WorkItem, moduleAssemblies);
            modules.ForEach(m => m.Configure());
            modules.ForEach(m => m.Start());

            var broker = Container.Resolve<IEventBroker>();
            broker.RegisterPublisher(ClosingTopic, shell, "Closing");
            broker.RegisterPublisher(ClosedTopic, shell, "Closed");
            shell.Closing += OnShellClosing;
            shell.Closed += (s, e) => Dispose();
            shell.Start(modules.SelectMany(m => m.Context.WorkItem.Container.ResolveAll<ToolBarItem>()).Concat(Container.ResolveAll<ToolBarItem>()).Distinct());
        }

        private void OnShellClosing(object sender, CancelEventArgs e)
        {
            if (!e.Cancel && !modules.All(m => m.CanDispose()))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Disposes the modules' controllers, the last loaded first.
        /// </summary>
        public void Dispose()
        {
            for (int i = modules.Count - 1; i >= 0; i--)
            {
                modules[i].Dispose();
            }
            modules.Clear();
        }

        private void RegisterServices()
        {
            Container.RegisterInstance(WorkItem);
            // Each work item's locator sees what its module registered.
            Container.RegisterFactory<IServiceLocator>(c => new UnityServiceLocator(c));
            Container.RegisterSingleton<IEventBroker, EventBroker>();
            Container.RegisterSingleton<IExtensibilityManager, ExtensibilityManager>();
            Container.RegisterSingleton<IParametersService, ParametersService>();
            Container.RegisterInstance<ILocalizationProvider>(new LocalizationProvider(ResourceSets(settings), SupportedCultures(settings)));
            Container.RegisterInstance<IRegionManager>(new RegionManager());
            Container.RegisterSingleton<PresentationConductor>();
            Container.RegisterFactory<IPresentationConductor>(c => c.Resolve<PresentationConductor>());
            Container.RegisterSingleton<ViewPortMetadata>();
            Container.RegisterSingleton<ShellWindow>();
            Container.RegisterFactory<IShell>(c => c.Resolve<ShellWindow>());
            Container.RegisterFactory<IViewPort>(c => c.Resolve<ShellWindow>());
            Container.RegisterSingleton<IDialogManager, DialogManager>();
            Container.RegisterSingleton<IMessageDialog, MessageDialog>();
            Container.RegisterSingleton<IAboutManager, AboutManager>();
        }

        /// <summary>
        /// Resource sets by resource key: settings "resource:KEY" = "BaseName, Assembly".
        /// </summary>
        public static IDictionary<string, ResourceManager> ResourceSets(NameValueCollection settings)
        {
            return settings.AllKeys.Where(k => k.StartsWith(ResourcePrefix, StringComparison.Ordinal)).ToDictionary(
                k => k.Substring(ResourcePrefix.Length),
                k =>
                {
                    string[] parts = settings[k].Split(',');
                    return new ResourceManager(parts[0].Trim(), Assembly.Load(parts[1].Trim()));
                });
        }

        private static IEnumerable<CultureInfo> SupportedCultures(NameValueCollection settings)
        {
            return (settings["SupportedCultures"] ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => CultureInfo.GetCultureInfo(c.Trim()));
        }
    }

    /// <summary>
    /// The container as common service locator.
    /// </summary>
    public class UnityServiceLocator : ServiceLocatorImplBase
    {
        private readonly IUnityContainer container;

        public UnityServiceLocator(IUnityContainer container)
        {
            this.container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return container.ResolveAll(serviceType);
        }
    }
}
