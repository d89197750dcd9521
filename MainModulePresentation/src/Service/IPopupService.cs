/*
 * Contract for showing a popup bound to a popup view model and for closing every open popup.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using Quartz;


namespace MainModulePresentation.Service
{
    using Cinch;

    [CLSCompliant(false)]
    public interface IPopupService
    {
        /// <summary>
        /// isModal defaults to false, and completedProc receives the completion arguments.
        /// </summary>
        void ShowPopup<TViewModel>(Type windowContent, TViewModel viewModel, EventHandler<UICompletedEventArgs> completedProc, bool isModal = false) where TViewModel : ViewModel.PopupViewModelBase;
        void CloseAllPopup();
    }
}
