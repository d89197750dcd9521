using System;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Dialogs;
using ALVATRO.ToolPattern.WorkItems;

namespace ALVATRO.Modules.Settings.WorkItems.Root.Screens.Settings
{
  /// <summary>
  /// Opens the settings dialog and asks the user for it: the dialog reopens on the page last
  /// selected, a reset is confirmed first, and a failed validation is shown as an error.
  /// </summary>
  public class SettingsController : Controller, ISettingsController
  {
    public const string ResourceKey = "http://zallanex-electric.com/2017/modules/settings/settings";

    public SettingsController(WorkItem workItem)
      : base(workItem)
    {
    }

    public Type LastSelectedType { get; set; }

    /// <summary>
    /// Shows the dialog, modal and owned by the shell, until it is closed; its view model is then
    /// disposed, which tells the pages the dialog closed.
    /// </summary>
    public override void Execute()
    {
      var viewModel = WorkItem.GetInstance<SettingsViewModel>();
      viewModel.View = new SettingsView { DataContext = viewModel };
      WorkItem.GetInstance<IDialogManager>().Show(viewModel, true, true);
      viewModel.Dispose();
    }

    public bool CheckReset()
    {
      return ShowMessage(Text("ResetQuestion"), MessageDialogButton.YesNo, MessageDialogImage.Question) == MessageDialogResult.Yes;
    }

    public void ShowError(string message)
    {
      ShowMessage(message, MessageDialogButton.OK, MessageDialogImage.Error);
    }

    private MessageDialogResult ShowMessage(string message, MessageDialogButton button, MessageDialogImage image)
    {
      return WorkItem.GetInstance<IMessageDialog>().ShowDialog(message, null, Text("Title"), button, image);
    }

    private string Text(string name)
    {
      var localization = WorkItem.GetInstance<ILocalizationProvider>();
      return localization.GetString(ResourceKey, name, localization.Culture);
    }
  }
}
