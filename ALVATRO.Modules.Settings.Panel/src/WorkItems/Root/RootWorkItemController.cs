/*
 * Configures the root work item of the settings panel. It registers itself as the controller, runs
 * the base configuration and then registers the panel with the work item. Once the shell raises
 * Started, it turns the toolbar entry on and the reset option off in the shared SettingsOptions
 * instance.
 */
using System;
using Unity;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using ALVATRO.Modules.Settings.Extensibility;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Presentation.Shell;
using ALVATRO.ToolPattern.WorkItems;

namespace ALVATRO.Modules.Settings.Panel.WorkItems.Root
{
  public class RootWorkItemController : WorkItemController
  {
    public RootWorkItemController(WorkItem workItem)
      : base(workItem)
    {

    }
    private void OnShellStarted(object sender, EventArgs e)
    {
      SettingsOptions options = WorkItem.GetInstance<SettingsOptions>();
      options.ShowInToolbar = true;
      options.ShowReset = false;
    }
    protected override void Configure()
    {
      WorkItem.Container.RegisterInstance<IController>(this);

      base.Configure();
      SettingsPanelRegistration.Register(WorkItem);

      // The options are set only when the shell starts, which is after all of Configure has run.
      WorkItem.GetInstance<IShell>().Started += OnShellStarted;
    }


    /// <summary>
    /// Disposal is always allowed; nothing is checked first.
    /// </summary>
    public override bool CanDispose()
    {
      return true;
    }
  }
}
