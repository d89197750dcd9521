using System;
using System.Collections.Generic;
using ALVATRO.ToolPattern.WorkItems;

namespace ALVATRO.ToolPattern.Controllers
{
    /// <summary>
    /// A controller works for a work item.
    /// </summary>
    public interface IController
    {
        WorkItem WorkItem { get; }
    }

    public abstract class Controller : IController, IDisposable
    {
        protected Controller(WorkItem workItem)
        {
            Requires.NotNull(workItem, "workItem");
            WorkItem = workItem;
        }

        public WorkItem WorkItem { get; }

        /// <summary>
        /// Runs what the controller controls (screen controllers show their screens).
        /// </summary>
        public virtual void Execute()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// Runs and disposes a group of controllers together (for example the screens of one tab).
    /// </summary>
    public class CompositeController : Controller
    {
        private readonly List<Controller> controllers;

        public CompositeController(WorkItem workItem, params Controller[] controllers)
            : base(workItem)
        {
            this.controllers = new List<Controller>(controllers ?? new Controller[0]);
        }

        public override void Execute()
        {
            controllers.ForEach(c => c.Execute());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                controllers.ForEach(c => c.Dispose());
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Root controller of a module: the host configures it, starts it, and disposes it when the
    /// shell closes.
    /// </summary>
    public abstract class WorkItemController : Controller
    {
        protected WorkItemController(WorkItem workItem)
            : base(workItem)
        {
        }

        protected internal virtual void Configure()
        {
        }

        protected internal virtual void Start()
        {
        }

        public virtual bool CanDispose()
        {
            return true;
        }
    }
}
