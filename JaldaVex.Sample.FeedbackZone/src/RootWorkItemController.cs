/*
 * Starts the feedback zone by resolving the composite controller registered as "ConsoleTabCC" from
 * the work item's container and executing it on the UI thread. Configure first registers this
 * controller as IController and resolves the error feedback provider and event broker. Dispose
 * resolves the same named composite controller and disposes it.
 */
using Unity;
using ALVATRO.ToolPattern.Logging;
using ALVATRO.ToolPattern.Client;
using ALVATRO.ToolPattern.Controllers;                 //Required for the composite controller type 
using ALVATRO.ToolPattern.Events;                      //Required to communicate with eventbroker 
using ALVATRO.ToolPattern.Presentation;                // Required to communicate with shell
using ALVATRO.ToolPattern.WorkItems;                   // Required to communicate workitem
using System;
using System.Windows.Threading;
using JaldaVex.Business;

namespace JaldaVex.Sample.FeedbackZone
{   
  [CLSCompliant(false)]
  public class RootWorkItemController : WorkItemController
  {
    /// <summary>
    /// Container registration name that Configure uses to resolve the error feedback provider.
    /// </summary>
    public static readonly string ErrorProviderName = "ErrorFeedbackProvider";

    public RootWorkItemController(WorkItem workItem)
      : base(workItem)
    {

    }

    private void CreateViews()
    {
      Logger.Information("Information", 0u, "Entered FBZone view creation", "");
      var compositeController = WorkItem.Container.Resolve<CompositeController>("ConsoleTabCC");
      compositeController.Execute();
      Logger.Information("Information", 0u, "Exited FBZone view creation", "");
    }

    protected override void Start()
    {
      base.Start();

      Dispatcher dispatcher = UIDispatcher.Current;

      // CheckAccess is true on the dispatcher's own thread; otherwise Invoke runs CreateViews
      // there and blocks until it finishes, so views exist before Start returns.
      if (dispatcher.CheckAccess())
      {
        CreateViews();
      }
      else
      {
        dispatcher.Invoke(new Action(CreateViews));
      }
    }

    protected override void Configure()
    {
      base.Configure();
      // The console tab's panels work for this controller.
      WorkItem.Container.RegisterInstance<IController>(this);
      // Neither resolved instance is stored by this method.
      this.WorkItem.Container.Resolve<IFeedbackProvider>(ErrorProviderName);
      this.WorkItem.Container.Resolve<IEventBroker>();
    }
    public override bool CanDispose()
    {
      return true;
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Uses the same registration name as CreateViews, and only on the disposing path.
        WorkItem.Container.Resolve<CompositeController>("ConsoleTabCC").Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
