/*
 * Module entry point for the settings panel; its constructor only hands the module context to the
 * base class.
 */
using System.Windows;
using ALVATRO.ToolPattern.Client;
using ALVATRO.ToolPattern.Modularity;
using ALVATRO.ToolPattern.WorkItems;

namespace ALVATRO.Modules.Settings.Panel
{
  public class SettingsModule : Module
  {
    public SettingsModule(ModuleContext context)
      : base(context)
    {
    }
  }
}
