using ALVATRO.ToolPattern.Modularity;

namespace ALVATRO.Modules.Settings
{
  /// <summary>
  /// The settings dialog module; its root work item controller binds the shell's Settings command.
  /// </summary>
  public class SettingsModule : Module
  {
    public SettingsModule(ModuleContext context)
      : base(context)
    {
    }
  }
}
