/*
 * Base for popup view models that close themselves through CloseActivePopUpCommand with false when
 * the popup loses focus, its window is deactivated, or Escape is pressed. All three commands start
 * enabled, and their enable flags are read each time a command is queried.
 * CanExecuteDeactivatedCommand is public, so code outside the class can stop deactivation from
 * closing the popup. RaiseCloseRequest also raises Closed so listeners learn that the popup has
 * gone. Title is a bindable caption.
 */
using ALVATRO.ToolPattern.Presentation.Dialogs;
using ALVATRO.ToolPattern.Logging;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Cinch;
using MainModulePresentation.Service;

namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// Popup view model base class.
    /// </summary>
    [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Description of tab defined in XAML cannot be disposed.")]
    [CLSCompliant(false)]
    public abstract class PopupViewModelBase : ViewModelBase, ALVATRO.ToolPattern.Presentation.Dialogs.IDialogViewModel
    {
        /// <summary>
        /// Initializes a new instance of the PopupViewModelBase class.
        /// </summary>
        /// <param name="msgBoxService">Instance of Message box service.</param>
        public PopupViewModelBase(IMessageBoxService msgBoxService, ILogService logService) : base(msgBoxService, logService)
        {
            this.CanExecuteLostFocusCommand = true;
            this.CanExecuteDeactivatedCommand = true;
            this.CanExecuteKeyDownCommand = true;
            this.lostFocusCommand
                = new SimpleCommand<object, EventToCommandArgs>(
                x => { return CanExecuteLostFocusCommand; },
                x => { ExecuteLostFocusCommand(); });

            this.deactivatedCommand
                = new SimpleCommand<object, EventToCommandArgs>(
                x => { return CanExecuteDeactivatedCommand; },
                x => { ExecuteDeactivatedCommand(); });

            this.keyDownCommand
                = new SimpleCommand<object, EventToCommandArgs>(
                x => { return CanExecuteKeyDownCommand; },
                ExecuteKeyDownCommand);

            // CanClose starts true; derived classes can override or set it to veto closing.
            CanClose = true;
        }

        public virtual bool CanClose { get; protected set; }

        public event EventHandler Closed;

        public bool Close()
        {
            // Only reports CanClose and changes no state; the actual close request goes through
            // RaiseCloseRequest.
            return CanClose;
        }

        public override void RaiseCloseRequest(bool? dialogResult)
        {
            // The base close request runs first, so Closed subscribers are notified after it has
            // been issued.
            base.RaiseCloseRequest(dialogResult);
            Closed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Gets lost focus command
        /// </summary>
        public SimpleCommand<object, EventToCommandArgs> LostFocusCommand
        {
            get { return this.lostFocusCommand; }
        }

        private bool CanExecuteLostFocusCommand { get; set; }

        private void ExecuteLostFocusCommand()
        {
            try
            {
                // An exception from the close command is logged and handed to TreatException
                // rather than escaping the event handler.
                this.CloseActivePopUpCommand.Execute(false);
            }
            catch (Exception generalException)
            {
                Logger.Error(LogLayer.Presentation, "LostFocusCommand Error", null, generalException);
                this.TreatException(generalException);
            }
        }

        /// <summary>
        /// Gets deactivated command
        /// </summary>
        public SimpleCommand<object, EventToCommandArgs> DeactivatedCommand
        {
            get { return this.deactivatedCommand; }
        }

        /// <summary>
        /// Unlike the other two flags this one is public, so other code can keep the popup open
        /// when its window is deactivated.
        /// </summary>
        public bool CanExecuteDeactivatedCommand { get; set; }

        private void ExecuteDeactivatedCommand()
        {
            try
            {
                this.CloseActivePopUpCommand.Execute(false);
            }
            catch (Exception generalException)
            {
                Logger.Error(LogLayer.Presentation, "DeactivatedCommandCommand Error", null, generalException);
                this.TreatException(generalException);
            }
        }

        /// <summary>
        /// Gets key down command
        /// </summary>
        public SimpleCommand<object, EventToCommandArgs> KeyDownCommand
        {
            get { return this.keyDownCommand; }
        }

        private bool CanExecuteKeyDownCommand { get; set; }

        private void ExecuteKeyDownCommand(EventToCommandArgs args)
        {
            try
            {
                // Events that are not key events, and keys other than Escape, are ignored.
                KeyEventArgs keyEventArgs = args.EventArgs as KeyEventArgs;
                if (keyEventArgs != null && keyEventArgs.Key == Key.Escape)
                {
                    this.CloseActivePopUpCommand.Execute(false);
                }
            }
            catch (Exception generalException)
            {
                Logger.Error(LogLayer.Presentation, "KeyDownCommand Error", null, generalException);
                this.TreatException(generalException);
            }
        }

        private SimpleCommand<object, EventToCommandArgs> lostFocusCommand;
        private SimpleCommand<object, EventToCommandArgs> deactivatedCommand;
        private SimpleCommand<object, EventToCommandArgs> keyDownCommand;
        private string title;

        private static readonly PropertyChangedEventArgs titleEventArgs = ObservableHelper.CreateArgs<PopupViewModelBase>(x => x.Title);

        public string Title
        {
            get { return title; }
            set
            {
                if (title == value) { return; }
                title = value;
                NotifyPropertyChanged(titleEventArgs);
            }
        }
    }
}
