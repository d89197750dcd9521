/*
 * Keeps one screen per controller: GetScreen creates it lazily through Start in the region named
 * by RegionName, and returns the same instance afterwards. Dispose takes it out of that region
 * again, so ScreenName and RegionName must be set before the first menu request.
 */
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.WorkItems;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using ALVATRO.ToolPattern.Presentation.ViewModels;

namespace JaldaVex.ToolPattern.Presentation
{
  public class SingleScreenMenuController2 : ViewsMenuScreenController
  {
    /// <summary>
    /// Creates an instance
    /// </summary>
    /// <param name="workItem">The WorkItem</param>
    public SingleScreenMenuController2(WorkItem workItem)
        : base(workItem)
    {
    }

    protected override ViewModel GetScreen(ViewMenuItem item)
    {
      // Start assigns Screen, so only the first request adds and activates a screen; later
      // requests reuse it.
      if (Screen == null) Start() ;
      return Screen;
    }

    protected override string GetRegionName(ViewMenuItem item)
    {
      return RegionName ;
    }

    /// <summary>
    /// The final class registered on ScreenName
    /// </summary>
    public string ScreenName {get; set;}

    /// <summary>
    /// Our presentation region
    /// </summary>
    public string RegionName { get; set; }

    protected ViewModel Screen {get; set; }

    protected override void Start()
    {
      Screen = AddScreen(RegionName, ScreenName);
      PresentationConductor.Activate(RegionName, Screen);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (Screen != null)
        {
          if (PresentationConductor.Contains(RegionName, Screen))
          {
            RemoveScreen(RegionName, Screen);
          }
          // Cleared even when the conductor no longer held it, so nothing refers to a removed
          // screen.
          Screen = null;
        }
      }
      base.Dispose(disposing);
    }
  }
}
