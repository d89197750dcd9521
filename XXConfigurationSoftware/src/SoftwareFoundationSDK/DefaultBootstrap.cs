/*
 * Registers this application's services in the dependency injection container during startup.
 * Configure first sets the localization provider's culture to the application language, then
 * registers the toolbar items and the About menu item as named singletons, and finally resolves
 * the about manager so that it is built during configuration. ConfigureCulture resolves
 * ILocalizationProvider, so that interface must already be registered in the container before
 * Configure runs.
 */
using CommonServiceLocator;
using Unity;
using Unity.Injection;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Client.About;

using ALVATRO.ToolPattern.Configuration;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Hosting;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using ALVATRO.ToolPattern.Unity;

using ALVATRO.Workbench.Shell.ToolBars;

namespace SoftwareFoundationSDK
{
    /// <summary>
    /// Code first configuration of Unity IoC container.
    /// </summary>
    internal class DefaultBootstrap : IBootstrap, IConfigure<IUnityContainer>
    {
        public string ComponentName { get { return "XX Configuration Software"; } }

        void IConfigure<IUnityContainer>.Configure(IUnityContainer container)
        {
            // Checked first so that a null container fails here rather than inside the helpers.
            Requires.NotNull(container, "container");

            ConfigureCulture(container);

            ConfigureToolBar(container);

            // The result is discarded; the call exists only so the about manager is created now.
            container.Resolve<IAboutManager>();
        }

        // Local helper to manage toolbar buttons
        private static void ConfigureToolBar(IUnityContainer container)
        {
            // Each mapping to ToolBarItem gets its own name, so all of them coexist and can be
            // resolved together as a set.
            container.RegisterSingleton<ToolBarItem, NewButton>("New");
            container.RegisterSingleton<ToolBarItem, OpenButton>("Open");
            container.RegisterSingleton<ToolBarItem, SaveButton>("Save");
            container.RegisterSingleton<ToolBarItem, PrintButton>("Print");
            // The two separators differ only in their constant constructor argument, 65 and 125,
            // and need separate names to be kept as separate singletons.
            container.RegisterSingleton<ToolBarItem, ToolBarSeparator>("Separator_1", new InjectionConstructor(65));
            container.RegisterSingleton<ToolBarItem, ToolBarSeparator>("Separator_2", new InjectionConstructor(125));
            // The Tools, Views and Help menus each get the extension point for their own
            // identifying URI, giving each one its own item list, plus the resolved localization
            // provider.
            container.RegisterSingleton<ToolBarItem, ToolsButton>("Tools", new InjectionConstructor(
                new ExtensionPointInjectionValue(typeof(IExtensionPoint<ToolBarMenuButtonItem>), typeof(ToolBarMenuButtonItem), "http://zallanex-electric.com/workbench/shell/tools"),
                new ResolvedParameter<ILocalizationProvider>()));
            container.RegisterSingleton<ToolBarItem, ViewsMenuButton>("Views", new InjectionConstructor(
                new ExtensionPointInjectionValue(typeof(IExtensionPoint<ToolBarMenuButtonItem>), typeof(ToolBarMenuButtonItem), "http://zallanex-electric.com/workbench/shell/views"),
                new ResolvedParameter<ILocalizationProvider>()));
            container.RegisterSingleton<ToolBarItem, FullScreenButton>("FullScreen");
            container.RegisterSingleton<ToolBarItem, HelpMenuButton>("HelpMenu", new InjectionConstructor(
                new ExtensionPointInjectionValue(typeof(IExtensionPoint<ToolBarMenuButtonItem>), typeof(ToolBarMenuButtonItem), "http://zallanex-electric.com/workbench/shell/help"),
                new ResolvedParameter<ILocalizationProvider>()));
            // Registered under ToolBarMenuButtonItem rather than ToolBarItem, so it is not among
            // the top-level toolbar items; it receives the localization provider and the service
            // locator.
            container.RegisterSingleton<ToolBarMenuButtonItem, AboutButtonMenuItem>("AboutMenuItem", new InjectionConstructor(
                new ResolvedParameter<ILocalizationProvider>(),
                new ResolvedParameter<IServiceLocator>()));
        }

        // Local helper to manage culture
        private static void ConfigureCulture(IUnityContainer container)
        {
            var localizationProvider = container.Resolve<ILocalizationProvider>();
            Requires.NotNull(localizationProvider, "localizationProvider");

            // Sets default culture = application language
            localizationProvider.Culture = GeneralConfiguration.GlobalConfig.ReadApplicationLanguage();
        }
    }
}
