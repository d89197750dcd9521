using System;
using System.Windows;
using Microsoft.Practices.Unity;
using Microsoft.Practices.ServiceLocation;

namespace MainModulePresentation.Service
{
    [CLSCompliant(false)]
    public interface IViewModelResolver
    {
        /// <summary>
        /// Views asking for the same name are meant to get one shared instance.
        /// </summary>
        TViewModel GetSharedViewModel<TViewModel>(string name) where TViewModel : ViewModel.ViewModelBase;
    }
}
