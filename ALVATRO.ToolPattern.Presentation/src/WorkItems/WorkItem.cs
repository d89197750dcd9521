using System;
using Unity;

namespace ALVATRO.ToolPattern.WorkItems
{
    /// <summary>
    /// Unit of work of a module: gives its controllers and view models the container that holds
    /// the services, screens and controllers registered for it.
    /// </summary>
    public class WorkItem
    {
        public WorkItem(IUnityContainer container)
        {
            Requires.NotNull(container, "container");
            Container = container;
        }

        public IUnityContainer Container { get; }

        /// <summary>
        /// Resolves (or builds) an instance; a registered singleton is shared.
        /// </summary>
        public T GetInstance<T>()
        {
            return Container.Resolve<T>();
        }

        public T GetInstance<T>(string name)
        {
            return Container.Resolve<T>(name);
        }

        public object GetInstance(Type type, string name)
        {
            return Container.Resolve(type, name);
        }

        /// <summary>
        /// A service is only what was registered for the type; without a registration the
        /// default value is returned instead of building a new instance.
        /// </summary>
        public T GetService<T>()
        {
            return Container.IsRegistered<T>() ? Container.Resolve<T>() : default(T);
        }
    }
}
