/*
 * Adds extension methods to the message box service that show a warning OK/Cancel dialog and
 * return true only when the user chooses OK. The analyzer popup shows its dialog on the UI
 * dispatcher. The communication popup shows its dialog on the calling thread and joins two
 * translated messages with a newline.
 */
using System;
using System.ComponentModel.Composition;
using Cinch;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using ALVATRO.ToolPattern.Presentation.Commands;

namespace MainModulePresentation.Helper
{
    /// <summary>
    /// Helper for messagebox service
    /// </summary>
    [CLSCompliant(false)]
    public static class MessageBoxHelper
    {
        public static bool ShowAnalyzerWarningPopup(this IMessageBoxService msgBoxService)
        {
            bool result = false;
            // Runs on the UI dispatcher and waits for the dialog's result, so a background thread
            // can call this method.
            CustomDialogResults res = UIDispatcherHelper.Invoke(() =>
            {
                return msgBoxService.ShowOkCancel(Translation.CommunicationAnalyzerConnectMessage, CustomDialogIcons.Warning);
            });

            if (res == CustomDialogResults.OK)
            {
                result = true;
            }

            return result;
        }

        public static bool ShowCommunicationWarningPopup(this IMessageBoxService msgBoxService)
        {
            bool result = false;
            string messageConnect = Translation.CommunicationConnectMessage;
            messageConnect += "\n" + Translation.CommunicationConnectMessageAlertError;

            if (msgBoxService.ShowOkCancel(messageConnect, CustomDialogIcons.Warning) == CustomDialogResults.OK)
            {
                result = true;
            }

            return result;
        }
    }
}
