/*
 * Contract for fetching a shared view model by name, typed to any ViewModelBase subtype.
 */
using System;
using System.Windows;
using Unity;
using CommonServiceLocator;

namespace MainModulePresentation.Service
{
    [CLSCompliant(false)]
    public interface IViewModelResolver
    {
        TViewModel GetSharedViewModel<TViewModel>(string name) where TViewModel : ViewModel.ViewModelBase;
    }
}
