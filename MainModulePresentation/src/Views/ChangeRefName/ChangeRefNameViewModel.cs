using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.Common.Resource;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.Views.ChangeRefName
{
    /// <summary>
    /// Dialog that reads and writes the reference name, opening and closing its own communication
    /// session for each command.
    /// </summary>
    [CLSCompliant(false)]
    public class ChangeRefNameViewModel : PopupViewModelBase
    {
        private IComSessionService ComSessionService { get; set; }

        private ICommunicationService CommunicationService { get; set; }

        public ChangeRefNameViewModel(IMessageBoxService msgBoxService, IComSessionService comSessionService, ILogService logService, ICommunicationService comService)
            : base(msgBoxService, logService)
        {
            ComSessionService = comSessionService;
            CommunicationService = comService;

            Title = Translation.MainWindowMenuHelpChangeRefNameLbl;
            // Starts as the empty string, not null, so the binding shows an empty box until a read
            // succeeds.
            CurrentRefName = "";
            readCurrentRefNameCmd = new SimpleCommand<object, object>(x => CanExecuteReadCurrentRefNameCmd, x => ExecuteReadCurrentRefNameCmd());
            writeCurrentRefNameCmd = new SimpleCommand<object, object>(x => CanExecuteWriteCurrentRefNameCmd, x => ExecuteWriteCurrentRefNameCmd());
        }

        /// <summary>
        /// Closing is never offered through this command while the dialog is open.
        /// </summary>
        public override bool CanExecuteCloseActivePopupCommand => false;

        #region ReadCurrentRefNameCmd

        /// <summary>
        /// Gets the ReadCurrentRefNameCmd.
        /// </summary>
        public SimpleCommand<object, object> ReadCurrentRefNameCmd => readCurrentRefNameCmd;
        private SimpleCommand<object, object> readCurrentRefNameCmd;

        private bool CanExecuteReadCurrentRefNameCmd => true;

        private void ExecuteReadCurrentRefNameCmd()
        {
            try
            {
                // Reading only happens when no session is open; if one is already connected
                // nothing is read, yet the finally block still disconnects it.
                if (CommunicationService.CurrentState == CommunicationState.None)
                {
                    // Nothing is read if the connection attempt fails, so CurrentRefName keeps its
                    // previous value.
                    if (ComSessionService.TryConnect(false))
                    {
                        CurrentRefName = CommunicationService.GetReferenceSensor();
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged, then passed to TreatException, and is not rethrown to
                // the command caller.
                Logger.Error(2u, "Change reference name > ReadCurrentRefNameCmd Error", exception: e);
                TreatException(e);
            }
            finally
            {
                // Runs on every path, including the skipped and failed ones, so this command never
                // leaves a session open.
                ComSessionService.Disconnect();
            }
        }
        #endregion

        #region WriteCurrentRefNameCmd

        /// <summary>
        /// Gets the WriteCurrentRefNameCmd.
        /// </summary>
        public SimpleCommand<object, object> WriteCurrentRefNameCmd => writeCurrentRefNameCmd;
        private SimpleCommand<object, object> writeCurrentRefNameCmd;

        private bool CanExecuteWriteCurrentRefNameCmd => true;

        private void ExecuteWriteCurrentRefNameCmd()
        {
            try
            {
                // As with the read command, writing needs a fresh session that this method opens
                // itself, and it is closed in finally even when the write is skipped.
                if (CommunicationService.CurrentState == CommunicationState.None)
                {
                    if (ComSessionService.TryConnect(false))
                    {
                        // Sends CurrentRefName as it stands; it may be the empty string set in the
                        // constructor if no read has happened.
                        CommunicationService.UpdateReferenceName(CurrentRefName);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(2u, "Change reference name > WriteCurrentRefNameCmd Error", exception: e);
                TreatException(e);
            }
            finally
            {
                ComSessionService.Disconnect();
            }
        }
        #endregion

        #region CurrentRefName

        private static readonly PropertyChangedEventArgs currentRefNameEventArgs = ObservableHelper.CreateArgs<ChangeRefNameViewModel>(x => x.CurrentRefName);
        private string currentRefName;

        /// <summary>
        /// Gets the current refName value.
        /// </summary>
        public string CurrentRefName
        {
            get { return currentRefName; }
            set
            {
                // Equal values return early, so no change notification is raised for them.
                if (currentRefName == value)
                {
                    return;
                }

                currentRefName = value;
                NotifyPropertyChanged(currentRefNameEventArgs);
            }
        }
        #endregion
    }
}
