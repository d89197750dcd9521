namespace MainModulePresentation.View.Menu
{
    using Cinch;
    using JaldeMex.XXSoftware.BusinessModel.Entity;
    using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
    using MainModulePresentation.Service;
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using MainModulePresentation.ViewModel;
    using ALVATRO.ToolPattern.Logging;

    /// <summary>
    /// Class MenuItemViewModel.
    /// </summary>
    [System.CLSCompliant(false)]
    public class MenuItemViewModel : MainModulePresentation.ViewModel.ViewModelBase
    {
        #region Members
        /// <summary>
        /// Communication service.
        /// </summary>
        private ICommunicationService comService;

        /// <summary>
        /// Gets or sets On click action.
        /// </summary>
        /// <value>
        /// On click action.
        /// </value>
        protected Action<object> OnClickAction { get; set; }

        /// <summary>
        /// Gets or sets can execute.
        /// </summary>
        /// <value>
        /// can execute.
        /// </value>
        protected Func<bool> CanExecute { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether check communication in progress.
        /// </summary>
        /// <value>
        ///   <c>true</c> if check communication in progress; otherwise, <c>false</c>.
        /// </value>
        protected bool CheckCommunicationInProgress { get; set; }
        #endregion

        #region Observable properties
        /// <summary>
        /// Property IsCheckable.
        /// </summary>
        private bool isCheckable;

        /// <summary>
        /// Property IsChecked.
        /// </summary>
        private bool isChecked;

        /// <summary>
        /// Change event arguments of IsCheckable.
        /// </summary>
        private static readonly PropertyChangedEventArgs isCheckableEventArgs = ObservableHelper.CreateArgs<MenuItemViewModel>(x => x.IsCheckable);

        /// <summary>
        /// Change event arguments of IsChecked.
        /// </summary>
        private static readonly PropertyChangedEventArgs isCheckedEventArgs = ObservableHelper.CreateArgs<MenuItemViewModel>(x => x.IsChecked);
        #endregion

        /// <summary>
        /// item command.
        /// </summary>
        private SimpleCommand<object, object> itemCommand;

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemViewModel" /> class.
        /// </summary>
        /// <param name="messageboxService">The messagebox service.</param>
        /// <param name="communicationService">Sets the communicationService.</param>
        /// <param name="logService">The log service.</param>
        /// <param name="checkComInProgress">Check the prpgress of the communication.</param>
        protected MenuItemViewModel(IMessageBoxService messageboxService, ICommunicationService communicationService, ILogService logService, bool checkComInProgress = true)
            : base(messageboxService, logService)
        {
            this.comService = communicationService;
            this.CheckCommunicationInProgress = checkComInProgress;
            // CanExecute is evaluated on every requery, so communication state changes are picked
            // up without re-creating the command.
            this.itemCommand = new SimpleCommand<object, object>(x => this.CanExecuteItemCommand, x => { this.ExecuteItemCommand(x); });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemViewModel" /> class.
        /// </summary>
        /// <param name="messageboxService">The messagebox service.</param>
        /// <param name="communicationService">Sets the communicationService.</param>
        /// <param name="logService">The log service.</param>
        /// <param name="onClickAction">onclick.</param>
        /// <param name="canExecute">A function returning a boolean to determine if the command can be executed.</param>
        /// <param name="checkComInProgress">Check the prpgress of the communication.</param>
        public MenuItemViewModel(IMessageBoxService messageboxService, ICommunicationService communicationService, ILogService logService, Action<object> onClickAction, Func<bool> canExecute, bool checkComInProgress = true)
            : this(messageboxService, communicationService, logService, checkComInProgress)
        {
            this.OnClickAction = onClickAction;
            this.CanExecute = canExecute;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected could be checkable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected could be checkable; otherwise, <c>false</c>.
        /// </value>
        public bool IsCheckable
        {
            get
            {
                return this.isCheckable;
            }

            set
            {
                if (this.isCheckable == value)
                {
                    return;
                }

                this.isCheckable = value;
                this.NotifyPropertyChanged(isCheckableEventArgs);
            }
        }

        /// <summary>
        /// Gets the item command.
        /// </summary>
        public SimpleCommand<object, object> ItemCommand
        {
            get { return this.itemCommand; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }

            set
            {
                if (this.isChecked == value)
                {
                    return;
                }

                this.isChecked = value;
                this.NotifyPropertyChanged(isCheckedEventArgs);
            }
        }

        /// <summary>
        /// Gets CanExecuteItemCommand.
        /// </summary>
        private bool CanExecuteItemCommand
        {
            get
            {
                bool result = true;

                // When no CanExecute delegate is given, the item is always enabled and the
                // communication check is skipped as well.
                if (CanExecute != null)
                {
                    result = CanExecute();

                    // With the check enabled, the item is disabled whenever the communication
                    // state is not Idle, even if the delegate returns true.
                    if (CheckCommunicationInProgress)
                    {
                        result &= this.comService.CurrentState == CommunicationState.None;
                    }
                }

                return result;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// execute the item task.
        /// </summary>
        /// <param name="obj">Object.</param>
        protected virtual void ExecuteItemCommand(object obj)
        {
            try
            {
                // A null click action makes the command do nothing.
                if (OnClickAction != null)
                {
                    OnClickAction(obj);
                }
            }
            catch (Exception e)
            {
                // The exception is logged and then passed to TreatException, so a failing menu
                // action does not propagate to the WPF command infrastructure.
                Logger.Error(2u, "MenuItemCommand Error", null, e);
                // Use the exception treatment. The behavior is different depending on the type.
                this.TreatException(e);
            }
        }
        #endregion
    }
}
