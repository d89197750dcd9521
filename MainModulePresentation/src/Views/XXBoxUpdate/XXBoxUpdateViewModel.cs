using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SutCommon = JaldeMex.XXSoftware.Common.Resource;
using Cinch;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using MainModulePresentation.Service;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.Views.XXBoxUpdate
{
    /// <summary>
    /// Modal to update the XXBox.
    /// </summary>
    [CLSCompliant(false)]
    public class XXBoxUpdateViewModel : PopupViewModelBase
    {
        // Storing states and the current state.
        private List<UpdateStateViewModelBase> wizardProcess;
        /// <summary>
        /// The steps run in list order. Next moves forward by index, and ShowPreviousStep moves
        /// back.
        /// </summary>
        private UpdateStateViewModelBase currentState;

        private SimpleCommand<object, object> nextCommand;
        private SimpleCommand<object, object> cancelCommand;
        private SimpleCommand<object, object> okCommand;

        private bool isNextVisible;
        private bool isCancelVisible;
        private bool isOkVisible;

        private static readonly PropertyChangedEventArgs currentStateEventArgs = ObservableHelper.CreateArgs<XXBoxUpdateViewModel>(x => x.CurrentState);

        /// <summary>
        /// Initializes a new instance of the XXBoxUpdateViewModel class.
        /// </summary>
        public XXBoxUpdateViewModel(IMessageBoxService msgBoxService, IOpenFileService openService, IConfigurationProvider settings, IBootloaderService bootloader, IComSessionService comSessionService, ILogService logService, IUsbNotificationService usbNotificationService, ISutBrickService sutBrickService)
            : base(msgBoxService, logService)
        {
            this.Title = SutCommon.Translation.XXBoxUpdateWindowTitle;

            this.wizardProcess = new List<UpdateStateViewModelBase>()
            {
                new UpdateStateFileSelectionViewModel(msgBoxService, openService, settings, bootloader, usbNotificationService, this, logService, sutBrickService, comSessionService),
                new UpdateStateProgressViewModel(msgBoxService, bootloader, comSessionService, this, logService)
            };

            // The first step is made current without calling Activate, because it sets itself up
            // in its constructor.
            this.CurrentState = this.wizardProcess.First();

            this.nextCommand = new SimpleCommand<object, object>(x => this.CanExecuteNextCommand, x => this.ExecuteNextCommand());
            this.cancelCommand = new SimpleCommand<object, object>(x => this.CanExecuteCancelCommand, x => this.ExecuteCancelCommand());
            this.okCommand = new SimpleCommand<object, object>(x => this.CanExecuteOkCommand, x => this.ExecuteOkCommand());
        }

        /// <summary>
        /// Shows the previous step of the update process.
        /// </summary>
        public void ShowPreviousStep()
        {
            // Going back does not call Activate on the earlier step.
            if (this.CurrentState != this.wizardProcess.First())
            {
                this.CurrentState = this.wizardProcess[this.wizardProcess.IndexOf(this.CurrentState) - 1];
            }
        }

        /// <summary>
        ///  Overridden in order that the closing of the window can only be executed with the "Cancel" Button
        /// </summary>
        public override bool CanExecuteCloseActivePopupCommand
        {
            // Returning false blocks the normal popup close, so the dialog closes only through
            // Cancel or OK.
            get { return false; }
        }

        /// <summary>
        /// This is the path of the decrypted .hex file. The file-selection step sets it and the
        /// progress step flashes from it.
        /// </summary>
        public string FilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the state currently executed.
        /// </summary>
        public UpdateStateViewModelBase CurrentState
        {
            get
            {
                return this.currentState;
            }

            set
            {
                if (this.currentState == value)
                {
                    return;
                }

                this.currentState = value;
                NotifyPropertyChanged(currentStateEventArgs);

                // Visibility is copied from the new step. Enabled states are instead read live by
                // the commands.
                if (value != null)
                {
                    this.IsCancelVisible = value.IsCancelVisible;
                    this.IsOkVisible = value.IsOkVisible;
                    this.IsNextVisible = value.IsNextVisible;
                }
            }
        }

        /// <summary>
        /// Gets the next command.
        /// </summary>
        public SimpleCommand<object, object> NextCommand
        {
            get { return this.nextCommand; }
        }

        /// <summary>
        /// Gets a value indicating whether we can execute the NextCommand.
        /// </summary>
        private bool CanExecuteNextCommand
        {
            get
            {
                // With no current state, every command defaults to enabled.
                return this.CurrentState == null || this.CurrentState.CanExecuteNext;
            }
        }

        /// <summary>
        /// Execute the next command.
        /// </summary>
        private void ExecuteNextCommand()
        {
            try
            {
                // Next does nothing on the last step.
                if (this.CurrentState != this.wizardProcess.Last())
                {
                    this.CurrentState = this.wizardProcess[this.wizardProcess.IndexOf(this.CurrentState) + 1];

                    // Activate runs after CurrentState changes, so the new step is already shown
                    // when its work starts.
                    this.CurrentState.Activate();
                }
            }
            catch (Exception e)
            {
                Logger.Error(AppCategories.XXBOXApp, "XXBox Update > NextCommand Error", e);
                this.TreatException(e);
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public SimpleCommand<object, object> CancelCommand
        {
            get { return this.cancelCommand; }
        }

        /// <summary>
        /// Gets a value indicating whether we can execute the CancelCommand.
        /// </summary>
        private bool CanExecuteCancelCommand
        {
            get
            {
                return this.CurrentState == null || this.CurrentState.CanExecuteCancel;
            }
        }

        /// <summary>
        /// Execute the cancel command.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            // Cancel and OK close the popup in the same way with true, so the caller cannot tell
            // them apart by the result.
            try
            {
                // Perform to close this modal with value of true
                this.CloseActivePopUpCommand.Execute(true);
            }
            catch (Exception e)
            {
                Logger.Error(AppCategories.XXBOXApp, "CancelCommand Error", e);
                this.TreatException(e);
            }
        }

        /// <summary>
        /// Gets the Ok command.
        /// </summary>
        public SimpleCommand<object, object> OkCommand
        {
            get { return this.okCommand; }
        }

        /// <summary>
        /// Gets a value indicating whether we can execute the OkCommand.
        /// </summary>
        private bool CanExecuteOkCommand
        {
            get
            {
                return this.CurrentState == null || this.CurrentState.CanExecuteOk;
            }
        }

        /// <summary>
        /// Execute the OK command.
        /// </summary>
        private void ExecuteOkCommand()
        {
            try
            {
                // Perform to close this modal with value of true
                this.CloseActivePopUpCommand.Execute(true);
            }
            catch (Exception e)
            {
                Logger.Error(AppCategories.XXBOXApp, "XXBox Update > OkCommand Error", e);
                this.TreatException(e);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the next button is visible.
        /// </summary>
        public bool IsNextVisible
        {
            get
            {
                return this.isNextVisible;
            }

            set
            {
                if (this.isNextVisible == value)
                {
                    return;
                }

                this.isNextVisible = value;
                this.NotifyPropertyChanged(isNextVisibleEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the cancel button is visible.
        /// </summary>
        public bool IsCancelVisible
        {
            get
            {
                return this.isCancelVisible;
            }

            set
            {
                if (this.isCancelVisible == value)
                {
                    return;
                }

                this.isCancelVisible = value;
                this.NotifyPropertyChanged(isCancelVisibleEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ok button is visible.
        /// </summary>
        public bool IsOkVisible
        {
            get
            {
                return this.isOkVisible;
            }

            set
            {
                if (this.isOkVisible == value)
                {
                    return;
                }

                this.isOkVisible = value;
                this.NotifyPropertyChanged(isOkVisibleEventArgs);
            }
        }

        // NotifyPropertyChanged handling
        private static readonly PropertyChangedEventArgs isNextVisibleEventArgs = ObservableHelper.CreateArgs<UpdateStateViewModelBase>(x => x.IsNextVisible);
        private static readonly PropertyChangedEventArgs isCancelVisibleEventArgs = ObservableHelper.CreateArgs<UpdateStateViewModelBase>(x => x.IsCancelVisible);
        private static readonly PropertyChangedEventArgs isOkVisibleEventArgs = ObservableHelper.CreateArgs<UpdateStateViewModelBase>(x => x.IsOkVisible);
    }
}
