using System;
using System.Linq;
using System.Reflection;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.WorkItems;
using Unity;
using Unity.Resolution;

namespace ALVATRO.ToolPattern.Modularity
{
    /// <summary>
    /// Marks a module class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModuleAttribute : Attribute
    {
    }

    /// <summary>
    /// What the host hands a module: the work item it works in and the assembly it came from.
    /// </summary>
    public class ModuleContext
    {
        public ModuleContext(WorkItem workItem, Assembly assembly)
        {
            Requires.NotNull(workItem, "workItem");
            Requires.NotNull(assembly, "assembly");
            WorkItem = workItem;
            Assembly = assembly;
        }

        public WorkItem WorkItem { get; }

        public Assembly Assembly { get; }
    }

    /// <summary>
    /// A module owns one root work item controller: the class named RootWorkItemController in
    /// the module's assembly, built by the container with the module's work item.
    /// </summary>
    public abstract class Module : IDisposable
    {
        public const string RootControllerName = "RootWorkItemController";

        protected Module(ModuleContext context)
        {
            Requires.NotNull(context, "context");
            Context = context;
        }

        public ModuleContext Context { get; }

        public WorkItemController Controller { get; private set; }

        public virtual void Configure()
        {
            Type type = Context.Assembly.GetTypes().FirstOrDefault(t => t.Name == RootControllerName && !t.IsAbstract && typeof(WorkItemController).IsAssignableFrom(t));
            if (type != null)
            {
                Controller = (WorkItemController)Context.WorkItem.Container.Resolve(type, new DependencyOverride<WorkItem>(Context.WorkItem));
                Controller.Configure();
            }
        }

        public virtual void Start()
        {
            Controller?.Start();
        }

        public bool CanDispose()
        {
            return Controller == null || Controller.CanDispose();
        }

        public void Dispose()
        {
            Controller?.Dispose();
        }
    }
}
