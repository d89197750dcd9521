/*
 * Runs the final wizard step, in which Activate chains two background workers. The first worker
 * shows power-cycle instructions, connects to the box and switches it into bootloader mode. If it
 * ends without error, its completion handler starts the second worker, which flashes the file at
 * Parent.FilePath. Service log lines and step messages are appended to ProgressString on the UI
 * thread. Ok is enabled after the first worker fails or the second completes.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using SutCommon = JaldeMex.XXSoftware.Common.Resource;
using Cinch;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using System.Windows.Input;
using MainModulePresentation.Service;
using MainModulePresentation.Helper;
using ALVATRO.ToolPattern.Logging;
using System.Globalization;

namespace MainModulePresentation.Views.XXBoxUpdate
{
    /// <summary>
    /// ViewModel that manage the last step of the update process.
    /// </summary>
    [CLSCompliant(false)]
    public class UpdateStateProgressViewModel : UpdateStateViewModelBase
    {
        private readonly IBootloaderService bootloaderService;

        private readonly IComSessionService comSessionService;

        // Background Workers
        private BackgroundWorker workerCheckBootloader;
        private BackgroundWorker workerUpdateFirmware;

        private ObservableCollection<string> progressString = new ObservableCollection<string>();
        private static PropertyChangedEventArgs progressStringChangeArgs = ObservableHelper.CreateArgs<UpdateStateProgressViewModel>(x => x.ProgressString);

        private bool hasProgressStrings = false;
        private static readonly PropertyChangedEventArgs hasProgressStringsChangeArgs = ObservableHelper.CreateArgs<UpdateStateProgressViewModel>(x => x.HasProgressStrings);

        public UpdateStateProgressViewModel(IMessageBoxService msgBoxService, IBootloaderService bootloaderService, IComSessionService comSessionService, XXBoxUpdateViewModel parent, ILogService logService) 
            : base(msgBoxService, parent, logService)
        {
            this.IsOkVisible = true;
            this.CanExecuteOk = false;
            this.bootloaderService = bootloaderService;
            this.comSessionService = comSessionService;

            // Subscribed once in the constructor, so every UpdateLogEvent raised while this view
            // model lives is appended to the console.
            bootloaderService.UpdateLogEvent += OnBootloaderServiceUpdateLogEvent;
        }

        private void OnBootloaderServiceUpdateLogEvent(object sender, UpdateLogArgs e)
        {
            // The event can arrive on a worker thread, so the append is marshalled to the UI
            // thread that owns the bound collection.
            UIDispatcherHelper.Invoke(
                () =>
                {
                    this.ProgressString.Add(e.Value);
                });
        }

        /// <summary>
        /// Called when the current state is activated
        /// </summary>
        public override void Activate()
        {
            // Resets the console and disables Ok so each activation starts clean; Clear acts on
            // the collection, not the ProgressString setter, so HasProgressStrings is not
            // recomputed here.
            this.CanExecuteOk = false;
            this.ProgressString.Clear();

            // Worker to switch the XXbox into bootloader mode
            workerCheckBootloader = new BackgroundWorker();
            // Both workers are recreated on every activation, so handlers from an earlier
            // activation stay on the old instances and are not run twice.
            workerUpdateFirmware = new BackgroundWorker();

            // Save the current culture to use it into the Background workers.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;

            this.workerCheckBootloader.WorkerSupportsCancellation = true;

            // What to do in the background thread
            this.workerCheckBootloader.DoWork += (sender, arg) =>
            {
                // The UI culture captured on the calling thread is applied here, so translated
                // resources and messages resolved on this worker use the user's language.
                Thread.CurrentThread.CurrentUICulture = currentCulture;

                // These four lines are marshalled to the UI thread, like the log lines from the service.
                UIDispatcherHelper.Invoke(
                    () =>
                    {
                        this.ProgressString.Add(SutCommon.Translation.XXBoxUpdatePowerOffOnStep1Lbl);
                        this.ProgressString.Add(SutCommon.Translation.XXBoxUpdatePowerOffOnStep2Lbl);
                        this.ProgressString.Add(SutCommon.Translation.XXBoxUpdatePowerOffOnStep3Lbl);
                        this.ProgressString.Add(SutCommon.Translation.XXBoxUpdatePowerOffOnStep4Lbl);
                    });

                #region Check : XXBox is connected and switch on bootloader mode.
                try
                {
                    this.comSessionService.TryConnect(false);
                }
                catch
                {
                    //If we are here it's because there is no XXBox plugged : avoid throwing an unnecessary exception.
                }

                // The COM session is closed and the bootloader connection opened only when a port
                // is selected; otherwise DoWork ends without error and the completion handler
                // still starts the update worker.
                if (this.comSessionService.IsComPortSelected())
                {
                    this.comSessionService.Disconnect();
                    bootloaderService.ConnectBootloader();
                }
                #endregion
            };

            // What to do when worker completes its task (notify the user)
            this.workerCheckBootloader.RunWorkerCompleted += (sender, arg) =>
            {
                // Cancel 
                if (!arg.Cancelled)
                {
                    // Error
                    if (arg.Error != null)
                    {
                        // Error messages may hold several parts separated by "][": "[A][B]" splits
                        // into "[A" and "B]", each logged and shown on its own console line.
                        string[] errorMessageSplitted = arg.Error.Message.Split(new string[] { "][" }, StringSplitOptions.None);

                        foreach (string error in errorMessageSplitted)
                        {
                            Logger.Error(AppCategories.XXBOXApp, error);
                            this.ProgressString.Add(error);
                        }

                        this.CanExecuteOk = true;
                        // Commands are re-queried so the wizard's OkCommand reads CanExecuteOk
                        // again, since that property raises no change notification; the return
                        // below skips the firmware update.
                        CommandManager.InvalidateRequerySuggested(); // refresh buttons status

                        return;
                    }

                    // Everything OK, update Bootloader
                    this.workerUpdateFirmware.RunWorkerAsync();
                }
            };

            this.workerUpdateFirmware.DoWork += (sender, arg) =>
            {
                Thread.CurrentThread.CurrentUICulture = currentCulture;
                // Parent.FilePath is the decrypted .hex path stored by the file selection step.
                this.bootloaderService.UpdateFirmware(this.Parent.FilePath);
            };

            this.workerUpdateFirmware.RunWorkerCompleted += (sender, arg) =>
            {
                if (arg.Error != null)
                {
                    Logger.Error(AppCategories.XXBOXApp, "Bootloader update error");
                    this.TreatException(arg.Error);
                }
                else
                {
                    this.LogService.InsertLog(() => SutCommon.Translation.XXBoxUpdateUpdateFinishedMessage, LogType.Normal);
                }

                // The bootloader connection is closed after both success and failure, then Ok is
                // enabled and commands are re-queried.
                this.bootloaderService.KillConnection();
                this.CanExecuteOk = true;
                CommandManager.InvalidateRequerySuggested();
            };

            this.workerCheckBootloader.RunWorkerAsync();
        }

        /// <summary>
        /// Gets the list of string to display into the console.
        /// </summary>
        public ObservableCollection<string> ProgressString
        {
            get
            {
                return this.progressString;
            }

            set
            {
                this.progressString = value;
                NotifyPropertyChanged(progressStringChangeArgs);

                // HasProgressStrings is recomputed only when the whole collection is replaced; Add
                // and Clear on the existing collection leave it unchanged.
                HasProgressStrings = this.progressString.Count > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating if there is something to print into the console.
        /// </summary>
        public bool HasProgressStrings
        {
            get
            {
                return this.hasProgressStrings;
            }

            set
            {
                this.hasProgressStrings = value;
                NotifyPropertyChanged(hasProgressStringsChangeArgs);
            }
        }
    }
}
