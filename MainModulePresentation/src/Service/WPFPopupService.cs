/*
 * Shows popup view models in real WPF windows and keeps a list of the ones still open. ShowPopup
 * instantiates the given window type and binds the view model to it. It wires the view model's
 * close and activate requests to that window and schedules display on the window's dispatcher. The
 * result from a close request goes into a local shared by the close-request handler and the
 * window's Closed handler, which reports it through completedProc. CloseAllPopup asks each tracked
 * view model to close itself through its own command.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Cinch;
using MainModulePresentation.ViewModel;

namespace MainModulePresentation.Service
{
    [CLSCompliant(false)]
    public class WPFPopupService : IPopupService
    {
        /// <summary>
        /// Holds only view models deriving from EditableValidatingViewModelBase; each is added when
        /// shown and removed when it raises CloseRequest.
        /// </summary>
        public List<Cinch.EditableValidatingViewModelBase> OpenedPopups { get; private set; }

        public WPFPopupService()
        {
            OpenedPopups = new List<Cinch.EditableValidatingViewModelBase>();
        }

        public void ShowPopup<TViewModel>(Type windowContent, TViewModel viewModel, EventHandler<UICompletedEventArgs> completedProc, 
            bool isModal = false) where TViewModel : PopupViewModelBase
        {
            if (viewModel != null)
            {
                // The type must derive from Window; it is created through its public parameterless
                // constructor.
                if (typeof(Window).IsAssignableFrom(windowContent))
                {
                    Window popupWindow = Activator.CreateInstance(windowContent) as Window;

                    if (popupWindow != null)
                    {
                        // create popup
                        popupWindow.DataContext = viewModel;

                        var popupViewModel = viewModel as Cinch.EditableValidatingViewModelBase;
                        bool? popupResult = null;
                        if (popupViewModel != null)
                        {
                            // The second argument of each MakeWeak call is the action that
                            // unsubscribes that handler.
                            popupViewModel.CloseRequest += EventHandlerUtils.MakeWeak<CloseRequestEventArgs>((s, e) =>
                                {
                                    try
                                    {
                                        // The result is kept per popup and read later in the
                                        // Closed handler.
                                        popupResult = e.Result;

                                        // Close is skipped for a window that is not visible. An
                                        // InvalidOperationException is answered with a second
                                        // Close, and the finally block removes the view model from
                                        // OpenedPopups in every case.
                                        if (popupWindow.IsVisible)
                                        {
                                            popupWindow.Close();
                                        }
                                    }
                                    catch (InvalidOperationException)
                                    {
                                        popupWindow.Close();
                                    }
                                    finally
                                    {
                                        OpenedPopups.Remove(popupViewModel);
                                    }
                                },
                                (eh => popupViewModel.CloseRequest -= eh));

                            popupViewModel.ActivateRequest += EventHandlerUtils.MakeWeak<EventArgs>((s, e) =>
                            {
                                popupWindow.Activate();
                            },
                            (eh => popupViewModel.ActivateRequest -= eh));

                            // Only view models of the Cinch base type are tracked, so other popups
                            // can be shown but are not reached by CloseAllPopup.
                            OpenedPopups.Add(popupViewModel);
                        }

                        // The callback fires on any window close, including the title bar, in
                        // which case the result stays null unless this popup requested the close.
                        popupWindow.Closed += (s, e) => 
                        {
                            if (completedProc != null)
                            {
                                //Here viewModel is needed to instantiate event param if not multiple savings will be made
                                completedProc(this, new UICompletedEventArgs { State = viewModel, Result = popupResult });
                            }
                        };

                        // Display is queued on the dispatcher, so ShowPopup returns before the
                        // window appears. A modal popup is owned by the main window and blocks
                        // inside that queued call.
                        popupWindow.Dispatcher.BeginInvoke(
                            (Action)(() =>
                            {
                                if (!isModal)
                                {
                                    popupWindow.Show();
                                    popupWindow.Activate();
                                }
                                else
                                {
                                    popupWindow.Owner = Application.Current.MainWindow;
                                    popupWindow.ShowDialog();
                                }
                            }));
                    }
                }
                else
                {
                    throw new ArgumentException("Pop up window content must be a Window", "windowContent");
                }
            }
            else
            {
                throw new ArgumentNullException("viewModel");
            }
        }

        public void CloseAllPopup()
        {
            // Iterates a copy because each close request removes its entry from OpenedPopups,
            // which would otherwise change the list while it is being walked.
            new List<Cinch.EditableValidatingViewModelBase>(OpenedPopups).ForEach(x => x.CloseActivePopUpCommand.Execute(null));
        }
    }
}
