/*
 * Provides popup services for two hosts. ZallanexPopupService hands each popup to an
 * IDialogManager, wrapped in a ZallanexPopupViewModel. The wrapper turns the popup's CloseRequest
 * into a Closed event carrying the result. The service's Closed handler then runs the callback,
 * untracks the popup and closes the wrapper in the manager. TestPopupService opens no window; it
 * only tracks view models and runs the callback when they request closing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using MainModulePresentation.ViewModel;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Presentation.Dialogs;

namespace MainModulePresentation.Service
{
    [CLSCompliant(false)]
    public class ZallanexPopupService : IPopupService
    {
        /// <summary>
        /// Entries are the inner popup view models, not their wrappers, and CloseAllPopup passes
        /// these to the manager.
        /// </summary>
        public List<PopupViewModelBase> OpenedPopups { get; private set; }
        
        public ZallanexPopupService(IDialogManager manager, IController controller) 
        {
            Manager = manager;
            Controller = controller;
            OpenedPopups = new List<PopupViewModelBase>();
        }

        public IDialogManager Manager { get; }
        public IController Controller { get; }

        public void CloseAllPopup()
        {
            OpenedPopups.ForEach(x => Manager.Close(x));
        }

        public void  ShowPopup<TViewModel>(Type windowContent, TViewModel viewModel, EventHandler<Cinch.UICompletedEventArgs> completedProc, 
            bool isModal = false) where TViewModel : PopupViewModelBase
        {
            if (Activator.CreateInstance(windowContent) != null)
            {
                var popupWindow = Activator.CreateInstance(windowContent) as Window;
                // The wrapper gets the controller and keeps both the popup view model and the
                // window, the latter as its View.
                ZallanexPopupViewModel popupVm = new ZallanexPopupViewModel(Controller) { PopupViewModel = viewModel, View = popupWindow };
                popupWindow.DataContext = viewModel;
                // Assigning the same view model again detaches and then reattaches the close
                // handler, so it stays subscribed once.
                popupVm.PopupViewModel = (PopupViewModelBase)viewModel;

                // Any exception from the callback or the manager is swallowed. If completedProc
                // throws, the popup stays in OpenedPopups and the manager is not asked to close
                // it.
                popupVm.Closed += ((sender, args) => 
                {
                    try
                    {
                        completedProc?.Invoke(sender, args as Cinch.UICompletedEventArgs);
                        OpenedPopups.Remove(viewModel);
                        Manager.Close(popupVm);
                    }
                    catch
                    {
                    }
                });

                OpenedPopups.Add(viewModel);
                // isModal is passed for both of the manager's flags.
                Manager.Show(popupVm, isModal, isModal);
            }
        }
    }

    [CLSCompliant(false)]
    public class ZallanexPopupViewModel : ALVATRO.ToolPattern.Presentation.ViewModels.ViewModel, IDialogViewModel
    {
        public ZallanexPopupViewModel(IController controller) : base(controller)
        {
            Initialize();
        }

        /// <summary>
        /// will be called in the constructor after all properties are set
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
        }

        PopupViewModelBase popupViewModel;
        public PopupViewModelBase PopupViewModel
        {
            get
            {
                return this.popupViewModel;
            }

            // Moves the CloseRequest subscription from the old view model to the new one, so only
            // the current popup can raise Closed.
            set
            {
                if (this.popupViewModel != null)
                {
                    this.popupViewModel.CloseRequest -= OnViewModelCloseRequest;
                }

                if (value != null)
                {
                    value.CloseRequest += OnViewModelCloseRequest;
                }

                this.popupViewModel = value;
            }
        }

        private void OnViewModelCloseRequest(object sender, Cinch.CloseRequestEventArgs e)
        {
            this.OnClosed(e.Result);
        }

        /// <summary>
        /// Set while Closed is being raised, so that IDialogViewModel.Close called during that time
        /// does not raise it a second time.
        /// </summary>
        volatile bool inClose;
        void OnClosed(bool? state)
        {
            this.inClose = true;

            // The args are a UICompletedEventArgs with the popup as State, which the service's
            // handler casts back to that type.
            var closed = this.Closed;
            if (closed != null)
                closed(this, new Cinch.UICompletedEventArgs { Result = state, State = this.PopupViewModel });

            this.inClose = false;
        }

        public event EventHandler Closed;

        bool IDialogViewModel.Close()
        {
            // Raises Closed with a null result only when a popup is attached, it allows closing
            // and no close is in progress; true is returned in every case.
            if (this.popupViewModel != null && this.popupViewModel.CanClose && !this.inClose)
            {
                this.OnClosed(null);
            }

            return true;
        }
    }

    [CLSCompliant(false)]
    public class TestPopupService : Service.IPopupService
    {
        public List<Cinch.EditableValidatingViewModelBase> OpenedPopups { get; private set; }

        public TestPopupService()
        {
            OpenedPopups = new List<Cinch.EditableValidatingViewModelBase>();
        }

        public void ShowPopup<TViewModel>(Type windowContent,TViewModel viewModel, EventHandler<Cinch.UICompletedEventArgs> completedProc, 
            bool isModal = false) where TViewModel : PopupViewModelBase
        {
            if (viewModel != null)
            {
                Cinch.EditableValidatingViewModelBase popupViewModel = viewModel as Cinch.EditableValidatingViewModelBase;

                // Without a callback, or with a view model that is not a Cinch editable one, the
                // popup is neither tracked nor subscribed, and the call does nothing.
                if (popupViewModel != null && completedProc != null)
                {
                    popupViewModel.CloseRequest += Cinch.EventHandlerUtils.MakeWeak<Cinch.CloseRequestEventArgs>((s, e) => 
                    {
                        //Here e.state is needed to instantiate event param if not multiple savings will be made 
                        completedProc(this, new Cinch.UICompletedEventArgs { Result = e.Result, State = viewModel });
                        OpenedPopups.Remove(popupViewModel);
                    }, 
                    (eh) => popupViewModel.CloseRequest -= eh);

                    OpenedPopups.Add(popupViewModel);
                }
            }
            else
            {
                throw new ArgumentNullException("viewModel", "View model cannot be null");
            }
        }

        public void CloseAllPopup()
        {
            OpenedPopups.ForEach(x => x.CloseActivePopUpCommand.Execute(null));
        }
    }
}
