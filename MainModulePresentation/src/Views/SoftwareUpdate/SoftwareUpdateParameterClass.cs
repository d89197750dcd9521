/*
 * Holds one available update entry (version, start date, criticity text, release-note link, setup
 * download link and expected hash) and exposes three commands for it. The release-note command
 * deletes any earlier copy in the TEMP folder, downloads the note there synchronously and opens
 * it. The download command starts an asynchronous download of the setup file into TEMP and raises
 * DownloadStateEvent with "start". The completion handler raises "stop", hashes the file through
 * the updater service and sets DownloadEnable and InstallEnable from the result. The install
 * command starts the downloaded file and ends the process. Every command builds the local path the
 * same way, from TEMP plus the last segment of the link, so the link properties must be set before
 * any command runs.
 */
using Cinch;
using MainModulePresentation.Service;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Interop;

namespace MainModulePresentation.Views.SoftwareUpdate
{
    /// <summary>
    /// Class of parameter software update 
    /// </summary>
    [SuppressMessage("Globalization", "CA1303:Ne passez pas d'arguments en tant que littéraux localisés", Justification = "Reviewed. P3 - No localization required : Technical strings.")]
    [CLSCompliant(false)]
    public class SoftwareUpdateParameterClass : ViewModelBase
    {
        /// <summary>
        /// Used for every error shown by this entry; the same instance is also handed to the base
        /// class.
        /// </summary>
        private IMessageBoxService MessageBoxService;

        //instance of clas for Software Update Service
        private ISoftwareUpdaterService SoftwareUpdaterService;

        /// <summary>
        /// The can-execute lambdas read properties that return true, so the command objects never
        /// block execution; DownloadEnable and InstallEnable are the flags this class changes to
        /// reflect download state.
        /// </summary>
        public SoftwareUpdateParameterClass(IMessageBoxService messageBoxService, ISoftwareUpdaterService softwareUpdaterService, ILogService logService) : base(messageBoxService, logService)
        {
            MessageBoxService = messageBoxService;
            SoftwareUpdaterService = softwareUpdaterService;
            downloadCommand = new SimpleCommand<object, object>(x => CanExecuteDownloadCommand, x => ExecuteDownloadCommand());
            releaseNoteCommand = new SimpleCommand<object, object>(x => CanExecuteReleaseNoteCommand, x => ExecuteReleaseNoteCommand());
            installCommand = new SimpleCommand<object, object>(x => CanExecuteInstallCommand, x => ExecuteInstallCommand());
        }

        // version parameter string
        public string Version { get; set; }
        /// <summary>
        /// date parameter string
        /// </summary>
        public string StartDate { get; set; }
        /// <summary>
        /// criticity parameter string
        /// </summary>
        public string Criticity { get; set; }
        /// <summary>
        /// release note link parameter string
        /// </summary>
        public string ReleaseNote { get; set; }
        /// <summary>
        /// download link parameter string
        /// </summary>
        public string DownloadLink { get; set; }
        /// <summary>
        /// Expected hash of the setup file. It is compared with an ordinal, case-sensitive
        /// string.Equals against HASHCodeGeneratSetupFile's output, so both must use the same
        /// casing and format.
        /// </summary>
        public string HashValue { get; set; }
        private SimpleCommand<object, object> releaseNoteCommand;
        private SimpleCommand<object, object> downloadCommand;
        private SimpleCommand<object, object> installCommand;
        /// <summary>
        /// Backing fields for DownloadEnable and InstallEnable. The view model sets their first
        /// values after VerifyDownloadFileExist, and WebClient_DownloadFileCompleted updates them
        /// later.
        /// </summary>
        private bool downloadEnable;
        private bool installEnable;

        public SimpleCommand<object, object> ReleaseNoteCommand
        {
            get
            {
                return releaseNoteCommand;
            }
        }

        private bool CanExecuteReleaseNoteCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Download and read the relase note
        /// </summary>
        [SuppressMessage("Style", "IDE0051:Supprimer les membres privés non utilisés", Justification = "Reviewed. Suppression is OK here.")]
        private void ExecuteReleaseNoteCommand()
        {
            // If TEMP is not set this is null and Path.Combine throws before the try block, so
            // that exception reaches the caller instead of showing a message.
            var tempPath = Environment.GetEnvironmentVariable("TEMP");
            var releaseNotePath = ReleaseNote;
            // Path.GetFileName also splits on '/', so a link ending in
            // "/ReleaseNotes/2.1.0/notes_fr.pdf" becomes "<TEMP>\notes_fr.pdf".
            var localPathFileName = Path.Combine(tempPath, Path.GetFileName(releaseNotePath));
            // Only checks that some network interface is up, not that the server can be reached;
            // an unreachable server surfaces as an exception in the try below.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                //Download file in temp folder
                try
                {
                    // An earlier copy still open in its viewer cannot be deleted; that is shown as
                    // the viewing error below.
                    if (File.Exists(localPathFileName))
                    {
                        File.Delete(localPathFileName);
                    }

                    // The download is synchronous, so the calling thread waits until the whole
                    // file is written.
                    using (var client = new WebClient())
                    {
                        client.DownloadFile(ReleaseNote, localPathFileName);
                    }
                    // Any exception while the file is being started also lands in the catch below.
                    System.Diagnostics.Process.Start(localPathFileName);
                }
                catch (Exception)
                {
                    // A failure in the delete, the download or the opening step shows this same
                    // message.
                    MessageBoxService.ShowError(Translation.SoftwareUpdateReleaseNoteViewError);
                }
            }
            else
            {
                // Reached when no network interface reports itself available; no download is
                // attempted.
                MessageBoxService.ShowError(Translation.SoftwareUpdateConnectionError);
            }
        }

        public SimpleCommand<object, object> DownloadCommand
        {
            get
            {
                return downloadCommand;
            }
        }

        private bool CanExecuteDownloadCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Download the setup file
        /// </summary>
        [SuppressMessage("Style", "IDE0051:Supprimer les membres privés non utilisés", Justification = "Reviewed. Suppression is OK here.")]
        private void ExecuteDownloadCommand()
        {
            // Same TEMP path derivation as the other commands. The completion handler recomputes
            // this path, so DownloadLink must stay unchanged until the download completes.
            var tempPath = Environment.GetEnvironmentVariable("TEMP");
            var downloadPath = DownloadLink;
            var localPathFileName = Path.Combine(tempPath, Path.GetFileName(downloadPath));

            // A new client is created for each click. The completion handler is attached before
            // the download starts, so the completion cannot be missed.
            WebClient Client = new WebClient();

            Client.DownloadFileCompleted += new AsyncCompletedEventHandler(WebClient_DownloadFileCompleted);
            // Passes a DispatcherPriority value as the sender. The view model's handler reads only
            // the args, switching its progress bar on for "start".
            DownloadStateEvent?.Invoke(System.Windows.Threading.DispatcherPriority.Send, new DownloadStateArgs("start"));
            // The returned Task is not awaited, so this method returns at once. The outcome,
            // including any error, arrives only through DownloadFileCompleted.
            Client.DownloadFileTaskAsync(DownloadLink, localPathFileName);
        }
        /// <summary>
        /// Raised with "start" when a setup download begins and "stop" when it ends, whatever the
        /// outcome.
        /// </summary>
        public event EventHandler<DownloadStateArgs> DownloadStateEvent;

        /// <summary>
        /// Runs when the asynchronous download ends, whether it succeeded, failed or was cancelled.
        /// </summary>
        private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // "stop" is raised before any check, so the progress bar is hidden even when the
            // download failed.
            DownloadStateEvent?.Invoke(System.Windows.Threading.DispatcherPriority.Send, new DownloadStateArgs("stop"));
            var tempPath = Environment.GetEnvironmentVariable("TEMP");
            var localPathFileName = Path.Combine(tempPath, Path.GetFileName(DownloadLink));
            // Stays null when the download reported an error, was cancelled or left no file; null
            // is then handled as a hash mismatch.
            string hashValue = null;
            if (e.Error == null && !e.Cancelled && File.Exists(localPathFileName))
            {
                hashValue = SoftwareUpdaterService.HASHCodeGeneratSetupFile(localPathFileName);
            }
            //verify HASH value
            if (hashValue == null || !string.Equals(HashValue, hashValue))
            {
                // On failure the user can download again, and install stays disabled.
                MessageBoxService.ShowError(Translation.SoftwareUpdateDownloadError);
                DownloadEnable = true;
                InstallEnable = false;
                return;
            }
            // The hash matched, so the file in TEMP is the expected one and installing becomes
            // available.
            DownloadEnable = false;
            InstallEnable = true;
        }

        public SimpleCommand<object, object> InstallCommand
        {
            get
            {
                return installCommand;
            }
        }
        private bool CanExecuteInstallCommand
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Launch installation
        /// </summary>
        [SuppressMessage("Style", "IDE0051:Supprimer les membres privés non utilisés", Justification = "Reviewed. Suppression is OK here.")]
        private void ExecuteInstallCommand()
        {
            // Same TEMP path as the download. Only existence is checked here; the hash was checked
            // earlier, either by the completion handler or by VerifyDownloadFileExist.
            var tempPath = Environment.GetEnvironmentVariable("TEMP");
            var downloadPath = DownloadLink;
            var localPathFileName = Path.Combine(tempPath, Path.GetFileName(downloadPath));
            if (File.Exists(localPathFileName))
            {
                System.Diagnostics.Process.Start(localPathFileName);
                // Ends this application with exit code 0 right after starting the setup file.
                // Nothing after this line runs. When the file is missing, the method does nothing.
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Get and Set a value indication if the command button of Software Update has to be clickable
        /// </summary>
        public bool DownloadEnable
        {
            get
            {
                return this.downloadEnable;
            }

            set
            {
                // <--- CinchV2 Code --->
                //==============================
                if (this.downloadEnable == value)
                {
                    return;
                }

                this.downloadEnable = value;
                base.NotifyPropertyChanged(DownloadEnableEventArgs);
                //==============================
            }
        }

        /// <summary>
        /// Get and Set a value indication if the command button of Software Update has to be clickable
        /// </summary>
        public bool InstallEnable
        {
            get
            {
                return this.installEnable;
            }

            set
            {
                // <--- CinchV2 Code --->
                //==============================
                if (this.installEnable == value)
                {
                    return;
                }

                this.installEnable = value;
                base.NotifyPropertyChanged(InstallEnableEventArgs);
                //==============================
            }
        }

        /// <summary>
        /// Returns true only when the setup file is already in TEMP and its hash equals HashValue.
        /// A missing file or a different hash both give false. The view model uses this to choose
        /// the first values of DownloadEnable and InstallEnable.
        /// </summary>
        public bool VerifyDownloadFileExist()
        {
            var tempPath = Environment.GetEnvironmentVariable("TEMP");
            var downloadPath = DownloadLink;
            var localPathFileName = Path.Combine(tempPath, Path.GetFileName(downloadPath));
            if (File.Exists(localPathFileName))
            {
                var hashValue = SoftwareUpdaterService.HASHCodeGeneratSetupFile(localPathFileName);
                //verify HASH value
                if (string.Equals(HashValue, hashValue))
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Event args are built once from a property lambda through Cinch's ObservableHelper and
        /// reused for every notification, so no property name string is repeated in the setters.
        /// </summary>
        private static readonly PropertyChangedEventArgs DownloadEnableEventArgs = ObservableHelper.CreateArgs<SoftwareUpdateParameterClass>(x => x.DownloadEnable);
        private static readonly PropertyChangedEventArgs InstallEnableEventArgs = ObservableHelper.CreateArgs<SoftwareUpdateParameterClass>(x => x.InstallEnable);
    }
}
