/*
 * Implements Cinch's message box service on top of an IMessageDialog. Each Show method wraps its
 * dialog call in a lambda and runs it through UIDispatcherHelper. Each call passes a translated
 * caption and the software title. The error, information and warning methods use a fixed OK button
 * and a fixed image. The three question methods take the caller's icon, convert it with GetImage,
 * and convert the dialog's answer back into Cinch's CustomDialogResults with GetResult.
 */
using Cinch;
using JaldeMex.XXSoftware.Common.Resource;
using ALVATRO.ToolPattern.Presentation.Dialogs;
using MainModulePresentation.Helper;
using System;

namespace MainModulePresentation.Service
{
    /// <summary>
    /// Implementation of IMessageBoxService.
    /// </summary>
    [CLSCompliant(false)]
    public class SensorMessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// Injected once through the constructor and used by every Show method.
        /// </summary>
        private IMessageDialog msgDialogALVATRO;

        /// <summary>
        /// Initializes a new instance of the <see cref="SensorMessageBoxService"/> class.
        /// </summary>
        /// <param name="msgDialog">The message dialog.</param>
        public SensorMessageBoxService(IMessageDialog msgDialog)
        {
            msgDialogALVATRO = msgDialog;
        }

        #region IMessageBoxService Members

        /// <summary>
        /// A null action is ignored silently instead of being passed to the dispatcher helper.
        /// </summary>
        private void ExecuteInDispatcher(Action action)
        {
            if (action != null)
            {
                UIDispatcherHelper.Invoke(action);
            }
        }

        /// <summary>
        /// Returns None when the function is null; otherwise it returns whatever
        /// UIDispatcherHelper.Invoke yields for that function.
        /// </summary>
        private CustomDialogResults ExecuteInDispatcher(Func<CustomDialogResults> action)
        {
            CustomDialogResults result = CustomDialogResults.None;

            if (action != null)
            {
                result = UIDispatcherHelper.Invoke(action);
            }

            return result;
        }

        /// <summary>
        /// Icon values not listed below keep the Information default; Exclamation becomes Warning
        /// and Stop becomes Error.
        /// </summary>
        private MessageDialogImage GetImage(CustomDialogIcons icon)
        {
            MessageDialogImage image = MessageDialogImage.Information;

            switch (icon)
            {
                case CustomDialogIcons.Information:
                    image = MessageDialogImage.Information;
                    break;

                case CustomDialogIcons.Question:
                    image = MessageDialogImage.Question;
                    break;

                case CustomDialogIcons.Exclamation:
                    image = MessageDialogImage.Warning;
                    break;

                case CustomDialogIcons.Stop:
                    image = MessageDialogImage.Error;
                    break;

                case CustomDialogIcons.Warning:
                    image = MessageDialogImage.None;
                    break;

            }

            return image;
        }

        /// <summary>
        /// Converts the dialog library's answer to Cinch's enum; Canceled becomes Cancel, and any
        /// value not listed stays None.
        /// </summary>
        private CustomDialogResults GetResult(MessageDialogResult result)
        {
            CustomDialogResults customResult = CustomDialogResults.None;

            switch (result)
            {
                case MessageDialogResult.OK:
                    customResult = CustomDialogResults.OK;
                    break;

                case MessageDialogResult.Canceled:
                    customResult = CustomDialogResults.Cancel;
                    break;

                case MessageDialogResult.No:
                    customResult = CustomDialogResults.No;
                    break;

                case MessageDialogResult.Yes:
                    customResult = CustomDialogResults.Yes;
                    break;

                case MessageDialogResult.None:
                    customResult = CustomDialogResults.None;
                    break;
            }

            return customResult;
        }

        /// <summary>
        /// Mirror of the overload above, from Cinch's enum to the dialog library's; unlisted values
        /// give None.
        /// </summary>
        private MessageDialogResult GetResult(CustomDialogResults result)
        {
            MessageDialogResult customResult = MessageDialogResult.None;

            switch (result)
            {
                case CustomDialogResults.Cancel:
                    customResult = MessageDialogResult.Canceled;
                    break;

                case CustomDialogResults.No:
                    customResult = MessageDialogResult.No;
                    break;

                case CustomDialogResults.None:
                    customResult = MessageDialogResult.None;
                    break;

                case CustomDialogResults.OK:
                    customResult = MessageDialogResult.OK;
                    break;

                case CustomDialogResults.Yes:
                    customResult = MessageDialogResult.Yes;
                    break;
            }

            return customResult;
        }

        /// <summary>
        /// Shows an error message
        /// </summary>
        public void ShowError(string message)
        {
            ExecuteInDispatcher(() =>
            {
                // The error caption, OK button and Error image are fixed, so only the message text
                // varies between calls.
                msgDialogALVATRO.ShowDialog(message, Translation.SharedErrorCaption, Translation.SoftwareTitle, MessageDialogButton.OK, MessageDialogImage.Error);
            });
        }

        /// <summary>
        /// Shows an information message
        /// </summary>
        public void ShowInformation(string message)
        {
            ExecuteInDispatcher(() =>
            {
                // Same pattern as ShowError, with the information caption and image.
                msgDialogALVATRO.ShowDialog(message, Translation.InformationCaption, Translation.SoftwareTitle, MessageDialogButton.OK, MessageDialogImage.Information);
            });
        }

        /// <summary>
        /// Shows a warning message
        /// </summary>
        public void ShowWarning(string message)
        {
            ExecuteInDispatcher(() =>
            {
                // Same pattern again, with the warning caption and image.
                msgDialogALVATRO.ShowDialog(message, Translation.WarningCaption, Translation.SoftwareTitle, MessageDialogButton.OK, MessageDialogImage.Warning);
            });
        }

        /// <summary>
        /// Shows a yes/no combination message
        /// </summary>
        public CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon)
        {
            return ExecuteInDispatcher(() =>
            {
                // The answer is converted inside the dispatched function, so the caller receives
                // Cinch's value. For example, clicking No gives MessageDialogResult.No, which
                // returns as CustomDialogResults.No.
                return GetResult(msgDialogALVATRO.ShowDialog(message, Translation.AlertCaption, Translation.SoftwareTitle, ALVATRO.ToolPattern.Presentation.Dialogs.MessageDialogButton.YesNo, GetImage(icon)));
            });
        }

        /// <summary>
        /// Shows a yes/no/cancel combination message
        /// </summary>
        public CustomDialogResults ShowYesNoCancel(string message, CustomDialogIcons icon)
        {
            return ExecuteInDispatcher(() =>
            {
                // Same as ShowYesNo but with a Cancel button; cancelling comes back as
                // CustomDialogResults.Cancel through GetResult.
                return GetResult(msgDialogALVATRO.ShowDialog(message, Translation.AlertCaption, Translation.SoftwareTitle, ALVATRO.ToolPattern.Presentation.Dialogs.MessageDialogButton.YesNoCancel, GetImage(icon)));
            });
        }

        /// <summary>
        /// Shows a ok/cancel combination message
        /// </summary>
        public CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon)
        {
            return ExecuteInDispatcher(() =>
            {
                // OK/Cancel variant; an OK answer returns CustomDialogResults.OK and a cancel
                // returns CustomDialogResults.Cancel.
                return GetResult(msgDialogALVATRO.ShowDialog(message, Translation.AlertCaption, Translation.SoftwareTitle, MessageDialogButton.OkCancel, GetImage(icon)));
            });
        }
        #endregion 
    }
}
