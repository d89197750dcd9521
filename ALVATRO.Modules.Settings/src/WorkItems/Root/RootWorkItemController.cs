using System.Windows.Input;
using ALVATRO.Modules.Settings.Extensibility;
using ALVATRO.Modules.Settings.WorkItems.Root.Screens.Settings;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Shell;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using ALVATRO.ToolPattern.Unity;
using ALVATRO.ToolPattern.WorkItems;
using Unity;
using Unity.Injection;

namespace ALVATRO.Modules.Settings.WorkItems.Root
{
  /// <summary>
  /// Registers the settings dialog, whose pages and options are the parts registered under the
  /// contracts below, binds the shell's Settings command to it and adds its toolbar button.
  /// </summary>
  public class RootWorkItemController : WorkItemController
  {
    public const string CategoriesContract = "http://zallanex-electric.com/2017/modules/settings/categories";
    public const string OptionsContract = "http://zallanex-electric.com/2017/modules/settings/options";

    public RootWorkItemController(WorkItem workItem)
      : base(workItem)
    {
    }

    protected override void Configure()
    {
      base.Configure();
      IUnityContainer container = WorkItem.Container;
      var controller = new SettingsController(WorkItem);
      container.RegisterInstance<ISettingsController>(controller);
      container.RegisterType<SettingsViewModel>(new InjectionConstructor(
        new ExtensionPointInjectionValue(typeof(IExtensionPoint<ISettingsCategory>), typeof(ISettingsCategory), CategoriesContract),
        new ExtensionPointInjectionValue(typeof(IExtensionPoint<ISettingsOptions>), typeof(ISettingsOptions), OptionsContract),
        new ResolvedParameter<ILocalizationProvider>(),
        new ResolvedParameter<ISettingsController>()));
      container.RegisterSingleton<ToolBarItem, SettingsButton>("SettingsButton");

      WorkItem.GetInstance<IShell>().Root.CommandBindings.Add(
        new CommandBinding(ShellCommands.Settings, (s, e) => controller.Execute()));
    }
  }

  /// <summary>
  /// Toolbar button raising the shell's Settings command.
  /// </summary>
  public class SettingsButton : ToolBarItem
  {
    private readonly ILocalizedData toolTip;

    public SettingsButton(ILocalizationProvider provider)
    {
      toolTip = provider.GetLocalizedData(SettingsController.ResourceKey, "Settings");
    }

    public override ICommand Command
    {
      get { return ShellCommands.Settings; }
    }

    public override object Header
    {
      get { return toolTip; }
    }

    public override object ToolTip
    {
      get { return toolTip; }
    }

    public override int Order
    {
      get { return 120; }
    }
  }
}
