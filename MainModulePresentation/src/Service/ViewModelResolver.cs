/*
 * Returns view models that are shared through the controller's work item, looked up by name and
 * type.
 */
using System;
using MainModulePresentation.ViewModel;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.WorkItems;

namespace MainModulePresentation.Service
{
    /// <seealso cref="MainModulePresentation.Service.IViewModelResolver" />
    [CLSCompliant(false)]
    public class ViewModelResolver : IViewModelResolver
    {
        public ViewModelResolver(IController controller)
        {
            this.Controller = controller;
        }

        public IController Controller { get; }

        public TViewModel GetSharedViewModel<TViewModel>(string name)
            where TViewModel : ViewModelBase
        {
            // Reads WorkItem at the time of each call, so the controller must have a work item
            // when this method is used.
            return this.Controller.WorkItem.GetInstance<TViewModel>(name);
        }
    }
}
