/*
 * Base for setting tabs that share one GraphViewModel, obtained from the view-model resolver by
 * the name "GraphViewModel" so every tab can refer to the same instance. The lookup runs inside
 * UIDispatcherHelper.Invoke, so the view model is resolved through the UI dispatcher rather than
 * directly on the constructing thread.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using MainModulePresentation.Views.Graph;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;

namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// Base view-model class of a setting tab.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Description of tab defined in XAML cannot be disposed.")]
    [CLSCompliant(false)]
    public abstract class SettingTabViewModelBase : TabViewModelBase
    {
        public GraphViewModel GraphViewModel { get; private set; }

        public SettingTabViewModelBase(IMessageBoxService msgBoxService, 
                                    IProjectService projectService,
                                    ICommunicationService comService,
                                    IViewModelResolver vmResolver,
                                    ILogService logService)
            : base(msgBoxService, projectService, comService, logService)
        {
            UIDispatcherHelper.Invoke(() => 
            { 
                // GraphViewModel is assigned only when this delegate runs; the private setter
                // keeps other code from replacing the shared instance.
                GraphViewModel = vmResolver.GetSharedViewModel<GraphViewModel>(nameof(GraphViewModel));
            });
        }
    }
}
