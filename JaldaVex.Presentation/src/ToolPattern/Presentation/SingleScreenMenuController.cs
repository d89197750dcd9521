using System.Diagnostics.CodeAnalysis;

using Prism.Regions;

using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.WorkItems;
using ALVATRO.ToolPattern.Presentation.ViewModels;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using ALVATRO.ToolPattern.Presentation.ScreenControllers;
using ALVATRO.ToolPattern.Presentation.Conductor;

namespace JaldaVex.ToolPattern.Presentation
{
  /// <summary>
  /// SingleScreenMenuController specific version of <see cref="SingleScreenController"/> that configues 
  /// itself for menu operations <seealso cref="IViewMenuItemController"/>
  /// </summary>
  public class SingleScreenMenuController : SingleScreenController, IViewMenuItemController
  {
    /// <summary>
    /// Creates an instance
    /// </summary>
    /// <param name="workItem">The WorkItem</param>
    public SingleScreenMenuController(WorkItem workItem)
        : base(workItem)
    {
    }

    #region IViewMenuItemController Members

    /// <summary>
    /// Called when new menu item is created.  Allows this controller to suppy subclasses of <see cref="ViewMenuItem"/>
    /// </summary>
    /// <param name="item">The MenuItem</param>
    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", Justification = "Need modification of TFS interface to fix")]
    public void OnCreated(ViewMenuItem item)
    {
      // Only validates the item; this controller supplies no ViewMenuItem subclass of its own.
      Requires.NotNull(item, "item");
    }

    /// <summary>
    /// Command invoked by the menu item
    /// </summary>
    /// <param name="item">The menu item</param>
    [SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", Justification = "Need modification of TFS interface to fix")]
    public void OnExecuted(ViewMenuItem item)
    {
      Requires.NotNull(item, "item");
      //
      // we need to determine if we have a screen instance previously created or not.
      //
      if (RegionName != null)
      {
        // When RegionName is unset or the region cannot be found, nothing happens and no screen is
        // created.
        IRegion region = PresentationConductor.FindRegion(RegionName);
        if (region != null)
        {
          // first we check to be sure we have a screen.
          if (Screen != null)
          {
            // we have one already.
            if (!region.Views.Contains(Screen))
            {
              // but it is not loaded in the region, so add it back.
              region.Add(Screen);
            }
            // The screen is re-added above if it was taken out of the region, because a Prism
            // region can only activate a view it holds.
            region.Activate(Screen);
            // Return here so the existing screen is reused; a new one is created only while Screen
            // is null.
            return;
          }
            
          // We have no view yet, so create it.
          Screen = AddScreen(RegionName, ScreenName);
          region.Activate(Screen);
        }
      }
    }

    #endregion
  }
}
