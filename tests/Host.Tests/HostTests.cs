/*
 * Tests the hosting layer: a work item over a Unity container, the workbench host reading module
 * names from settings, running bootstraps and loading modules, the assembly integrity check, the
 * language read from the registry, and command models. The nested Bootstrap registers a
 * MenuItemButton whose items come from the urn:menu extension point. TestModule and
 * RootWorkItemController come from this same assembly and record the lifecycle calls they receive.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using ALVATRO.ToolPattern.Configuration;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Hosting;
using ALVATRO.ToolPattern.Modularity;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using ALVATRO.ToolPattern.Snapshot;
using ALVATRO.ToolPattern.Unity;
using ALVATRO.ToolPattern.WorkItems;
using ALVATRO.Workbench.Hosting;
using Microsoft.Win32;
using Unity;
using Unity.Injection;
using Xunit;

namespace Host.Tests
{
    public class HostTests
    {
        [Fact]
        public void WorkItemSharesRegisteredServicesAndHasNoServiceUnregistered()
        {
            var workItem = new WorkItem(new UnityContainer());
            workItem.Container.RegisterSingleton<Service>();

            // A singleton registered in the container is the same object through GetInstance and
            // GetService.
            Assert.Same(workItem.GetInstance<Service>(), workItem.GetService<Service>());
            // GetService returns null for a type never registered, while GetInstance still builds
            // a concrete class.
            Assert.Null(workItem.GetService<Unregistered>());
            Assert.NotNull(workItem.GetInstance<Unregistered>());
        }

        [Fact]
        public void HostRunsBootstrapsThenConfiguresStartsAndDisposesModuleControllers()
        {
            // The module list is a semicolon-separated setting; spaces are trimmed and the empty
            // entry after the last semicolon is dropped, leaving one name.
            var host = new WorkbenchHost(new NameValueCollection { { "Modules", " Host.Tests ;" } });
            host.Container.RegisterSingleton<IExtensibilityManager, ExtensibilityManager>();
            var entry = new Entry();
            // The entry is published under the urn:menu contract that Bootstrap's extension point
            // reads.
            host.Container.Resolve<IExtensibilityManager>().Register(new ExtensionCatalog(new ExtensionDefinition("urn:menu", () => entry)));
            Assert.Equal(new[] { "Host.Tests" }, WorkbenchHost.ModuleAssemblies(new NameValueCollection { { "Modules", " Host.Tests ;" } }));

            // Finds Bootstrap in this assembly, though it is internal, and applies its
            // configuration to the host container.
            host.RunBootstraps(new[] { typeof(HostTests).Assembly });
            // The bootstrap's named ToolBarItem registration resolves to a MenuItemButton whose
            // only item is the entry.
            Assert.Same(entry, host.Container.ResolveAll<ToolBarItem>().Single().Items.Single());

            // Two modules whose controllers each register themselves as IController (as 006 and 019 do).
            var modules = WorkbenchHost.LoadModules(host.WorkItem, new[] { typeof(HostTests).Assembly, typeof(HostTests).Assembly });
            // Every module is configured before any is started.
            modules.ForEach(m => m.Configure());
            modules.ForEach(m => m.Start());
            foreach (TestModule module in modules)
            {
                var controller = Assert.IsType<RootWorkItemController>(module.Controller);
                Assert.Same(module.Context.WorkItem, controller.WorkItem);
                // Each controller finds itself as IController in its own work item, so two
                // controllers registering the same interface do not replace each other.
                Assert.Same(controller, controller.WorkItem.GetInstance<IController>());
                // The extensibility manager registered in the host container is visible from the
                // module's work item.
                Assert.Same(host.Container.Resolve<IExtensibilityManager>(), controller.WorkItem.GetInstance<IExtensibilityManager>());
                Assert.Equal("Configure Start", controller.Calls);
                // CanDispose returning false does not stop Dispose: the controller still records
                // it.
                Assert.False(module.CanDispose());
                module.Dispose();
                Assert.Equal("Configure Start Dispose", controller.Calls);
            }
        }

        [Fact]
        public void CheckIntegrityWantsEachAssemblyPresentAndWhole()
        {
            // The folder holding the framework assemblies; names are given without the .dll
            // extension.
            string folder = Path.GetDirectoryName(typeof(WorkItem).Assembly.Location);
            string temp = Path.Combine(Path.GetTempPath(), "Host.Tests");
            Directory.CreateDirectory(temp);
            // A file with an assembly's name but text content.
            File.WriteAllText(Path.Combine(temp, "Broken.dll"), "not an assembly");

            // Every listed assembly present and loadable gives true.
            Assert.True(new CheckIntegrity(folder, new[] { "ALVATRO.ToolPattern.Presentation", "Unity.Container" }).Check());
            // One missing name is enough for false.
            Assert.False(new CheckIntegrity(folder, new[] { "ALVATRO.ToolPattern.Presentation", "Missing" }).Check());
            // A file that is not a valid assembly also gives false.
            Assert.False(new CheckIntegrity(temp, new[] { "Broken" }).Check());
        }

        [Fact]
        public void ApplicationLanguageIsTheStoredCultureOrEnglish()
        {
            const string key = @"Software\Host.Tests\Language\Preferred";
            // Starts with no stored value; false means a missing key is not an error.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Host.Tests", false);
            // Without a stored LCID the language falls back to en.
            Assert.Equal("en", new GeneralConfiguration(key).ReadApplicationLanguage().Name);

            using (RegistryKey subKey = Registry.CurrentUser.CreateSubKey(key))
            {
                // The culture is stored as an LCID value under the key.
                subKey.SetValue("LCID", 1036);
            }
            Assert.Equal("fr-FR", new GeneralConfiguration(key).ReadApplicationLanguage().Name);
            // Removes the test key so later runs start without it.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Host.Tests", false);
        }

        [Fact]
        public void CommandModelAsksItsHandlerAndPassesTheParameter()
        {
            object executed = null;
            // The can-execute handler sets e.CanExecute from the parameter; the execute handler
            // captures the parameter.
            CommandModel command = CommandModelFactory.Create<string>((s, e) => e.CanExecute = e.Parameter == "yes", (s, e) => executed = e.Parameter);

            Assert.False(command.CanExecute("no"));
            Assert.True(command.CanExecute("yes"));
            command.Execute("yes");
            Assert.Equal("yes", executed);
            // Built from one empty handler, the command still reports it can execute, even with a
            // null parameter.
            Assert.True(CommandModelFactory.Create<string>((s, e) => { }).CanExecute(null));
        }

        public class Service
        {
        }

        public class Unregistered
        {
        }

        public class Entry : ToolBarMenuButtonItem
        {
        }

        public class MenuItemButton : ToolBarItem
        {
            /// <summary>
            /// Items returns this extension point itself, so it reflects the point's contents
            /// whenever it is enumerated.
            /// </summary>
            private readonly IExtensionPoint<ToolBarMenuButtonItem> entries;

            public MenuItemButton(IExtensionPoint<ToolBarMenuButtonItem> entries)
            {
                this.entries = entries;
            }

            public override System.Collections.Generic.IEnumerable<ToolBarMenuButtonItem> Items => entries;
        }

        internal class Bootstrap : IBootstrap, IConfigure<IUnityContainer>
        {
            void IConfigure<IUnityContainer>.Configure(IUnityContainer container)
            {
                // Registers MenuItemButton as the ToolBarItem named Menu, built with the extension
                // point for ToolBarMenuButtonItem under the urn:menu contract.
                container.RegisterSingleton<ToolBarItem, MenuItemButton>("Menu", new InjectionConstructor(
                    new ExtensionPointInjectionValue(typeof(IExtensionPoint<ToolBarMenuButtonItem>), typeof(ToolBarMenuButtonItem), "urn:menu")));
            }
        }
    }

    public class TestModule : Module
    {
        public TestModule(ModuleContext context)
            : base(context)
        {
        }
    }

    public class RootWorkItemController : WorkItemController
    {
        public RootWorkItemController(WorkItem workItem)
            : base(workItem)
        {
        }

        /// <summary>
        /// Lifecycle calls in the order received, space separated, checked as Configure Start
        /// Dispose.
        /// </summary>
        public string Calls { get; private set; } = string.Empty;

        protected override void Configure()
        {
            // Registers itself in its own work item's container, which is how the test finds it as
            // IController.
            WorkItem.Container.RegisterInstance<IController>(this);
            Calls += "Configure";
        }

        protected override void Start()
        {
            Calls += " Start";
        }

        public override bool CanDispose()
        {
            // Refuses disposal when asked, yet Dispose below still runs when called.
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            // Appends only; nothing is released.
            Calls += " Dispose";
        }
    }
}
