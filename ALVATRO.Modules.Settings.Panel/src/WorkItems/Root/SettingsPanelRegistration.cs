using System.Windows;
using ALVATRO.Modules.Settings.Extensibility;
using ALVATRO.Modules.Settings.Panel.WorkItems.Root.Screens.General;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.WorkItems;
using Unity;

namespace ALVATRO.Modules.Settings.Panel.WorkItems.Root
{
  /// <summary>
  /// Joins this module to the settings dialog: its options and its General page become parts of
  /// the dialog's extension points, and the page's view becomes an application resource.
  /// </summary>
  internal static class SettingsPanelRegistration
  {
    // The contracts of the settings dialog's extension points (ALVATRO.Modules.Settings).
    private const string CategoriesContract = "http://zallanex-electric.com/2017/modules/settings/categories";
    private const string OptionsContract = "http://zallanex-electric.com/2017/modules/settings/options";

    /// <summary>
    /// Needs the controller registered as IController, which the General page works for.
    /// </summary>
    public static void Register(WorkItem workItem)
    {
      IUnityContainer container = workItem.Container;
      container.RegisterSingleton<SettingsOptions>();
      container.RegisterSingleton<GeneralViewModel>();
      Application.Current.Resources.MergedDictionaries.Add(new GeneralView());
      workItem.GetInstance<IExtensibilityManager>().Register(new ExtensionCatalog(
        new ExtensionDefinition(OptionsContract, () => container.Resolve<SettingsOptions>()),
        new ExtensionDefinition(CategoriesContract, () => container.Resolve<GeneralViewModel>())));
    }
  }
}
