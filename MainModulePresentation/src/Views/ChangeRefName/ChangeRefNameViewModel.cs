/*
 * Backs a popup that reads and writes a reference name through the communication service. Each
 * command first checks that the communication state is None, then opens its own session with
 * TryConnect, performs one call and disconnects in a finally block. When the state is anything
 * other than None, neither command connects, reads, writes or disconnects. Failures are logged and
 * passed to TreatException instead of propagating. CurrentRefName holds the text bound to the
 * view: the read command fills it, and the write command sends it unchanged.
 */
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
    [CLSCompliant(false)]
    public class ChangeRefNameViewModel : PopupViewModelBase
    {
        /// <summary>
        /// Opens and closes the sessions used by the two commands. CommunicationService performs
        /// the reads and writes inside those sessions and reports CurrentState.
        /// </summary>
        private IComSessionService ComSessionService { get; set; }

        private ICommunicationService CommunicationService { get; set; }

        public ChangeRefNameViewModel(IMessageBoxService msgBoxService, IComSessionService comSessionService, ILogService logService, ICommunicationService comService)
            : base(msgBoxService, logService)
        {
            ComSessionService = comSessionService;
            CommunicationService = comService;

            // CurrentRefName starts empty and stays so until a read succeeds or the user edits it.
            Title = Translation.MainWindowMenuHelpChangeRefNameLbl;
            CurrentRefName = "";
            readCurrentRefNameCmd = new SimpleCommand<object, object>(x => CanExecuteReadCurrentRefNameCmd, x => ExecuteReadCurrentRefNameCmd());
            writeCurrentRefNameCmd = new SimpleCommand<object, object>(x => CanExecuteWriteCurrentRefNameCmd, x => ExecuteWriteCurrentRefNameCmd());
        }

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
            // A session that other code holds is left to it: nothing is read and nothing is
            // disconnected.
            bool ownSession = CommunicationService.CurrentState == CommunicationState.None;
            try
            {
                if (ownSession)
                {
                    // If TryConnect returns false, no exception is raised and CurrentRefName keeps
                    // its old value. The finally block still disconnects.
                    if (ComSessionService.TryConnect(false))
                    {
                        CurrentRefName = CommunicationService.GetReferenceSensor();
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged and handed to TreatException but not rethrown, so the
                // command returns normally once the finally block has run.
                Logger.Error(2u, "Change reference name > ReadCurrentRefNameCmd Error", exception: e);
                TreatException(e);
            }
            finally
            {
                // Runs on the failed paths too, so this command never leaves its own session open.
                if (ownSession)
                {
                    ComSessionService.Disconnect();
                }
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
            // As with the read command, writing needs a fresh session that this method opens
            // itself and closes in finally; a session that other code holds is left to it.
            bool ownSession = CommunicationService.CurrentState == CommunicationState.None;
            try
            {
                if (ownSession)
                {
                    if (ComSessionService.TryConnect(false))
                    {
                        // Sends CurrentRefName exactly as bound, with no check here. If no read
                        // preceded it, the value is whatever the user typed or the initial value.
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
                // Mirrors the read command: only a session this method decided to open is
                // disconnected, even if TryConnect failed or UpdateReferenceName threw.
                if (ownSession)
                {
                    ComSessionService.Disconnect();
                }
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
                // String equality is ordinal, so setting the same text again raises no
                // PropertyChanged.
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
