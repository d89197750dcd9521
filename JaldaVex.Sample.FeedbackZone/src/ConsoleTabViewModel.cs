using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.ViewModels;
using JaldaVex.Utility.FeedbackZone;
using Prism.Regions;

namespace JaldaVex.Sample.FeedbackZone
{
  /// <summary>
  /// The console tab: shows each panel placed in its region ("ConsoleTab") as a tab, titled from the
  /// feedback zone resources.
  /// </summary>
  public class ConsoleTabViewModel : ViewModel
  {
    public const string ScreenName = "ConsoleTab";
    public const string RegionName = "ConsoleTab";

    public ConsoleTabViewModel(IController controller, IRegionManager regionManager, ILocalizationProvider localizationProvider)
      : base(controller)
    {
      var region = new Region(RegionName);
      regionManager.Regions.Add(region);
      Panels = region.Views;
      ErrorTitle = localizationProvider.GetLocalizedData(ResourceKeys.FeedbackZone, "ErrorTitle");
      OutputTitle = localizationProvider.GetLocalizedData(ResourceKeys.FeedbackZone, "OutputTitle");
      FdtDtmTitle = localizationProvider.GetLocalizedData(ResourceKeys.FeedbackZone, "FdtDtmTitle");
    }

    public IViewsCollection Panels { get; }

    public ILocalizedData ErrorTitle { get; }

    public ILocalizedData OutputTitle { get; }

    public ILocalizedData FdtDtmTitle { get; }
  }
}
