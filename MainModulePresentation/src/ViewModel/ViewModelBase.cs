using Cinch;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.Common.Resource;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using System;
using System.ComponentModel;
using System.Windows;


namespace MainModulePresentation.ViewModel
{
    /// <summary>
    /// View Model Base
    /// </summary>
    [CLSCompliant(false)]
    public abstract class ViewModelBase : EditableValidatingViewModelBase
    {
        /// <summary>
        /// Gets a value indicating whether this instance is editing.
        /// </summary>
        public bool IsEditing { get; private set; }

        /// <summary>
        /// Return true if the application is open in visual studio designer.
        /// </summary>
        public static bool IsDesignTime
        {
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        /// <summary>
        /// View model called when the BeginEdit method is called. 
        /// Call the base class method to preserve the isEditingSemaphore counter.
        /// </summary>
        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();
            IsEditing = true;
        }

        /// <summary>
        /// View model called when the CancelEdit method is called. 
        /// Call the base class method to preserve the isEditingSemaphore counter.
        /// </summary>
        protected override void OnCancelEdit()
        {
            base.OnCancelEdit();
            IsEditing = false;
        }

        /// <summary>
        /// View model called when the EndEdit method is called
        /// Call the base class method to preserve the isEditingSemaphore counter.
        /// </summary>
        protected override void OnEndEdit()
        {
            base.OnEndEdit();
            IsEditing = false;
        }

        /// <summary>
        ///  Message Box Service for information, warning and errors
        /// </summary>
        protected IMessageBoxService MessageBoxService { get; private set; }

        /// <summary>
        /// Log service
        /// </summary>
        protected ILogService LogService { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelBase"/> class. 
        /// </summary>
        public ViewModelBase(IMessageBoxService msgBoxService, ILogService logService)
        {
            MessageBoxService = msgBoxService;
            LogService = logService;
        }

        /// <summary>
        /// Treats the exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        protected void TreatException(Exception ex)
        {
            string msg = string.Empty;

            // Only the first matching branch runs, so a subclass of BusinessLogicException such as
            // CommunicationException is handled here, and the later DataAccess, Gui, LimitReach
            // and SaveFailed branches see only exceptions that are not BusinessLogicException.
            // Reordering these tests changes which message and log entry a given exception
            // produces.
            if (ex is BusinessLogicException)
            {
                // A "][" separator marks a multi-part message; each part goes on its own line in
                // the dialog, while only the first part goes to the log.
                if (ex.Message.Contains("]["))
                {
                    // on splitte pour rajouter des sauts de ligne et que ca soit plus lisible
                    string[] parts = ex.Message.Split(new string[] { "][" }, StringSplitOptions.None);

                    if (ex is CommunicationException)
                    {
                        // The log entry for a communication failure carries the error code, but
                        // the dialog text built below holds only the raw parts, without the
                        // translated wrapper or the code.
                        LogService.InsertLog(() => string.Format(Translation.SharedCommunicationExceptionMessage, parts[0], (ex as CommunicationException).ErrorCode), LogType.Error);
                    }
                    else
                    {
                        LogService.InsertLog(() => string.Format(Translation.SharedBusinessExceptionMessage, parts[0]), LogType.Error);
                    }

                    foreach (string part in parts)
                    {
                        // Every part, including the last, is followed by a newline. For example,
                        // "A][B" becomes "A\r\nB\r\n".
                        msg += part + Environment.NewLine;
                    }
                }
                else if (ex is CommunicationException)
                {
                    msg = string.Format(Translation.SharedCommunicationExceptionMessage, ex.Message, (ex as CommunicationException).ErrorCode);
                    LogService.InsertLog(() => string.Format(Translation.SharedCommunicationExceptionMessage, ex.Message, (ex as CommunicationException).ErrorCode), LogType.Error);
                }
                else
                {
                    msg = string.Format(Translation.SharedBusinessExceptionMessage, ex.Message);

                    // This assumes the formatted message is at least two characters long; a
                    // shorter one makes Substring throw. A trailing "\r\n" is stripped before
                    // logging.
                    if (msg.Substring(msg.Length - 2, 2) == "\r\n")
                    {
                        msg = msg.Substring(0, msg.Length - 2);
                    }

                    // The already formatted msg is formatted again, so the log entry carries the
                    // translated wrapper twice.
                    LogService.InsertLog(() => string.Format(Translation.SharedBusinessExceptionMessage, msg), LogType.Error);
                }
            }
            else if (ex is DataAccessException)
            {
                // DataAccess, Gui and unexpected errors are shown to the user but never written to
                // the on-screen log.
                msg = string.Format(Translation.SharedDataAccessExceptionMessage, ex.Message);
            }
            else if (ex is GuiException)
            {
                msg = string.Format(Translation.SharedGuiExceptionMessage, ex.Message);
            }
            else if (ex is LimitReachException)
            {
                msg = string.Format(Translation.SharedBusinessExceptionMessage, ex.Message);
                LogService.InsertLog(() => string.Format(Translation.SharedBusinessExceptionMessage, ex.Message), LogType.Error);
            }
            else if (ex is SaveFailedException)
            {
                msg = string.Format(Translation.SharedBusinessExceptionMessage, ex.Message);
                LogService.InsertLog(() => string.Format(Translation.SharedBusinessExceptionMessage, ex.Message), LogType.Error);
            }
            else
            {
                msg = string.Format(Translation.SharedUnexpectedErrorMessage, ex.Message);
            }

            // The dialog is raised on the UI thread, so this method may be called from worker
            // threads.
            UIDispatcherHelper.Invoke(() =>
            {
                // A reached limit is shown as information rather than as an error.
                if (ex is LimitReachException)
                {
                    MessageBoxService.ShowInformation(msg);
                }
                else
                {
                    MessageBoxService.ShowError(msg);
                }
            });

        }
    }
}
