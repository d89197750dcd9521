/*
 * Implements the first step of the XXBox update wizard. The user picks an encrypted .xxb file,
 * which is copied to the temp folder and decrypted there to a .hex file. It is checked against the
 * connected box's version before Next is enabled. The constructor reads the box version through
 * the COM session service and rereads it when the USB notification service reports a plug or
 * unplug. A file is accepted only when its hardware number matches the box and its firmware number
 * is higher; its decrypted path is then passed to the wizard through Parent.FilePath for the
 * progress step.
 */
using Cinch;
using MainModulePresentation.Helper;
using MainModulePresentation.Service;
using SutCommon = JaldeMex.XXSoftware.Common.Resource;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using MainModulePresentation.ViewModel;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using ALVATRO.ToolPattern.Logging;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using Application = System.Windows.Application;

namespace MainModulePresentation.Views.XXBoxUpdate
{
    /// <summary>
    /// First step of the XXBox update: selection of the firmware file.
    /// </summary>
    [CLSCompliant(false)]
    public class UpdateStateFileSelectionViewModel : UpdateStateViewModelBase
    {
        /// <summary>
        /// Injected services; the COM session service is used by the constructor, the USB event
        /// handler and the version checks in ExecuteBrowseCommand.
        /// </summary>
        private readonly IOpenFileService openService;
        private readonly IBootloaderService bootloaderService;
        private readonly IComSessionService comSessionService;
        private readonly IUsbNotificationService usbNotificationService;

        /// <summary>
        /// URL of the firmware download page, assigned from configuration in the constructor.
        /// </summary>
        private string firmwareUrl;

        // Browse
        private SimpleCommand<object, object> browseCommand;

        /// <summary>
        /// Backing fields for the notifying properties below; each setter returns early without
        /// raising PropertyChanged when the value is unchanged.
        /// </summary>
        private string currentFilePath;
        private string fileError;
        private string currentFirmwareVersion;
        private string currentFileFirmwareVersion;
        private bool isFileError;

        /// <summary>
        /// Initializes a new instance of the UpdateStateFileSelectionViewModel class.
        /// </summary>
        public UpdateStateFileSelectionViewModel(IMessageBoxService msgBoxService, IOpenFileService openService, IConfigurationProvider settings, IBootloaderService bootloaderService, IUsbNotificationService usbNotificationService, XXBoxUpdateViewModel parent, ILogService logService, ISutBrickService sutBrickService, IComSessionService comSessionService)
            : base(msgBoxService, parent, logService)
        {
            this.openService = openService;
            this.bootloaderService = bootloaderService;
            this.comSessionService = comSessionService;
            this.usbNotificationService = usbNotificationService;

            // The command's can-execute delegate reads CanExecuteBrowse, so clearing that flag
            // after a failed signature check disables Browse.
            browseCommand = new SimpleCommand<object, object>(x => this.CanExecuteBrowseCommand, x => this.ExecuteBrowseCommand());

            // Browse starts enabled, while CanExecuteNext keeps its default false, so Next stays
            // disabled until a file passes the checks in ExecuteBrowseCommand.
            CanExecuteBrowse = true;
            IsNextVisible = true;
            IsCancelVisible = true;
            CanExecuteCancel = true;

            this.FirmwareUrl = settings.FirmwareDownloadUrl;

            // Any exception from TryConnect is swallowed, as the catch expects one when no box is
            // connected; IsComPortSelected below then decides whether a version can be read.
            try
            {
                this.comSessionService.TryConnect(false);
            }
            catch
            {
                // End Catch Exception on XXBox is not connected.
            }

            if (this.comSessionService.IsComPortSelected())
            {
                this.CurrentFirmwareVersion = FormatVersion(this.comSessionService.GetCurrentVersion());
            }
            else
            {
                this.CurrentFirmwareVersion = SutCommon.Translation.UnknownText;
            }
            
            this.CurrentFileFirmwareVersion = SutCommon.Translation.UnknownText;
            this.IsFileError = false;

            // If the bootloader check of the digital signature fails, the error is shown and
            // browsing is disabled; CanExecuteBrowse is written nowhere else after this, so it
            // stays disabled for the life of this view model.
            if (!bootloaderService.CheckDigitalSignature())
            {
                this.CanExecuteBrowse = false;
                this.FileError = SutCommon.Translation.XXBoxUpdateExecutableFileWrongError;
                this.IsFileError = true;
            }

            // Subscribed for the life of this view model. An event value of 0x8000 is handled as a
            // plug: the handler waits 500 ms on the thread that raised the event, retries the
            // connection and rereads the version. Any other value resets the displayed version to
            // the unknown text.
            this.usbNotificationService.UsbNotificationEvent += (senderEvent, arg) =>
            {
                // XXBox Plugged
                if ((int)arg.Value == 0x8000)
                {
                    try
                    {
                        // Wait for XXBox to init after plug
                        System.Threading.Thread.Sleep(500);

                        this.comSessionService.TryConnect(false);
                    }
                    catch
                    {
                        // OK : No device
                    }

                    if (this.comSessionService.IsComPortSelected())
                    {
                        this.CurrentFirmwareVersion = FormatVersion(this.comSessionService.GetCurrentVersion());
                    }
                    else
                    {
                        this.CurrentFirmwareVersion = SutCommon.Translation.UnknownText;
                    }
                }
                // XXBox Unplug
                else
                {
                    this.CurrentFirmwareVersion = SutCommon.Translation.UnknownText;
                }
            };
        }

        /// <summary>
        /// Formats hardware and firmware as zero-padded two-digit numbers joined by a dot, e.g.
        /// Hardware 3 and Firmware 12 give "03.12"; a number above 99 keeps all its digits, so 123
        /// stays "123".
        /// </summary>
        private static string FormatVersion(BoxVersion currentVersion)
        {
            return string.Format("{0:00}.{1:00}", currentVersion.Hardware, currentVersion.Firmware);
        }

        /// <summary>
        /// Gets or sets the URL of the download firmware page.
        /// </summary>
        public string FirmwareUrl
        {
            get
            {
                return this.firmwareUrl;
            }

            set
            {
                // Equality guard: PropertyChanged is raised only on a real change, the same
                // pattern used by every notifying setter in this class.
                if (this.firmwareUrl == value)
                {
                    return;
                }

                this.firmwareUrl = value;
                this.NotifyPropertyChanged(firmwareUrlEventArgs);
            }
        }

        /// <summary>
        /// Gets the browse command.
        /// </summary>
        public SimpleCommand<object, object> BrowseCommand
        {
            get { return this.browseCommand; }
        }

        /// <summary>
        /// Gets a value indicating whether we can execute the BrowseCommand.
        /// </summary>
        private bool CanExecuteBrowseCommand
        {
            get
            {
                return this.CanExecuteBrowse;
            }
        }

        /// <summary>
        /// Private flag behind CanExecuteBrowseCommand, set true in the constructor and false only
        /// after a failed signature check.
        /// </summary>
        private bool CanExecuteBrowse
        {
            get;
            set;
        }

        /// <summary>
        /// Execute the browse command.
        /// </summary>
        private void ExecuteBrowseCommand()
        {
            // Exceptions from the flow below that are not handled inside it, including the
            // FileNotFoundException for a vanished file, reach the outer catch, which restores the
            // cursor, logs and passes them to TreatException.
            try
            {
                // "./" is resolved against the process working directory; the filter limits the
                // dialog to *.xxb files.
                this.openService.InitialDirectory = "./";
                this.openService.Filter = "XXB|*.xxb";
                Window windowOwner = null;

                // Application.Current can be null when no WPF application is running, in which
                // case a null owner is passed to the dialog.
                if (Application.Current != null)
                {
                    windowOwner = Application.Current.MainWindow;
                }

                // The wait cursor is set around the modal dialog and restored right after it; if
                // ShowDialog throws, the outer catch restores it instead.
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                bool? result = this.openService.ShowDialog(windowOwner);

                System.Windows.Forms.Cursor.Current = Cursors.Default;

                // A null or false result means the dialog was dismissed, and the method then
                // changes nothing.
                if (result.HasValue && result.Value)
                {
                    if (File.Exists(this.openService.FileName))
                    {
                        this.CurrentFilePath = this.openService.FileName;
                        // Next is disabled before validation, so a previously accepted file does
                        // not stay accepted if this one fails; only the success branch sets it
                        // back to true.
                        this.CanExecuteNext = false;

                        // Without a version from the box there is nothing to compare against: the
                        // path is shown, but no decryption or check runs and Next stays disabled.
                        if (this.comSessionService.GetCurrentVersion() != null)
                        {
                            try
                            {
                                string encFilePath = this.FileCopy(this.openService.FileName);

                                // The decrypted file goes next to the temp copy with a .hex
                                // extension, e.g. "C:\fw\box.xxb" is copied to "<temp>\box.xxb"
                                // and decrypted to "<temp>\box.hex".
                                string decFilePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(encFilePath));
                                decFilePath = Path.ChangeExtension(decFilePath, ".hex");

                                if (this.bootloaderService.FileDecryption(encFilePath, decFilePath))
                                {
                                    // FilePath is assigned before the version checks; a rejected
                                    // file leaves Next disabled, so the progress step that reads
                                    // FilePath is reached only after an accepted file.
                                    this.Parent.FilePath = decFilePath;
                                    this.FileError = string.Empty;
                                    this.IsFileError = false;

                                    // We got to check XXBox firmware version before xxb encryption
                                    BoxVersion boxVersion = this.bootloaderService.VerifyFirmwareFile(decFilePath);

                                    // Worked example with a box at 03.12: a file at 04.13 fails
                                    // this hardware check; 03.12 or 03.11 fails the newer-firmware
                                    // check; 03.13 is accepted, shown as "03.13" and enables Next.
                                    // Both temp files are deleted in the rejection branches.
                                    if (this.comSessionService.GetCurrentVersion().Hardware != boxVersion.Hardware)
                                    {
                                        this.FileError = SutCommon.Translation.XXBoxUpdateBadHardwareVersionError;
                                        this.IsFileError = true;
                                        File.Delete(encFilePath);
                                        File.Delete(decFilePath);
                                    }
                                    else if (this.comSessionService.GetCurrentVersion().Firmware >= boxVersion.Firmware)
                                    {
                                        this.FileError = SutCommon.Translation.XXBoxUpdateSelectNewerFirmwareFileError;
                                        this.IsFileError = true;
                                        File.Delete(encFilePath);
                                        File.Delete(decFilePath);
                                    }
                                    else
                                    {
                                        this.CurrentFileFirmwareVersion = FormatVersion(boxVersion);
                                        this.CanExecuteNext = true;
                                    }
                                }
                                else
                                {
                                    // Decryption failed, so both temp paths are deleted;
                                    // File.Delete does not throw when the .hex file was never
                                    // created.
                                    this.FileError = SutCommon.Translation.XXBoxUpdateDecryptionFileError;
                                    this.IsFileError = true;
                                    File.Delete(encFilePath);
                                    File.Delete(decFilePath);
                                }
                            }
                            catch (BootloaderException bootException)
                            {
                                // Only BootloaderException is handled here, its message becoming
                                // the displayed error; other exceptions, such as IO errors from
                                // FileCopy, go to the outer catch.
                                Logger.Error(AppCategories.XXBOXApp, "VerifyFirmwareFile Error", bootException);
                                this.FileError = bootException.Message;
                                this.IsFileError = true;
                            }
                        }
                    }
                    else
                    {
                        // The dialog returned a path that no longer exists; the exception goes to
                        // the outer catch and TreatException with the file name attached.
                        throw new FileNotFoundException(string.Empty, this.openService.FileName);
                    }
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
                Logger.Error(AppCategories.XXBOXApp, "UpdateStateFile BrowseCommand Error", e);
                this.TreatException(e);
            }
        }

        /// <summary>
        /// Copies the selected file into the temp folder under the same file name and returns the
        /// new path, replacing any earlier file of that name.
        /// </summary>
        private string FileCopy(string fileName)
        {
            // Get the temporary path
            string tempPath = Path.GetTempPath();

            // Test if the SubFolder exists
            if (!Directory.Exists(tempPath))
            {
                // Create the SubFolder
                Directory.CreateDirectory(tempPath);
            }

            // Create the filename for the destination file
            string destination = Path.Combine(tempPath, Path.GetFileName(fileName));

            // Test if the file still exists
            // If yes, we need to delete the file before copying again
            if (File.Exists(destination))
            {
                // File.Copy without the overwrite flag throws IOException when the destination
                // exists, so the old copy is removed first.
                File.Delete(destination);
            }

            // Copy the file to the SubFolder
            File.Copy(fileName, destination);

            return destination;
        }

        /// <summary>
        /// Gets or sets the path of the file selected.
        /// </summary>
        /// <value>The path of the file selected.</value>
        public string CurrentFilePath
        {
            get
            {
                return this.currentFilePath;
            }

            set
            {
                if (this.currentFilePath == value)
                {
                    return;
                }

                this.currentFilePath = value;
                this.NotifyPropertyChanged(currentFilePathEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets the error string about the file selected .
        /// </summary>
        /// <value>The error about the file.</value>
        public string FileError
        {
            get
            {
                return this.fileError;
            }
            set
            {
                if (this.fileError == value)
                {
                    return;
                }

                this.fileError = value;
                this.NotifyPropertyChanged(fileErrorEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets the firmware version of the current XX Box connected.
        /// </summary>
        /// <value>The firmware version for XXbox connected.</value>
        public string CurrentFirmwareVersion
        {
            get
            {
                return this.currentFirmwareVersion;
            }

            set
            {
                if (this.currentFirmwareVersion == value)
                {
                    return;
                }

                this.currentFirmwareVersion = value;
                this.NotifyPropertyChanged(currentFirmwareVersionEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets the firmware version of the file selected.
        /// </summary>
        /// <value>The firmware version of the file selected.</value>
        public string CurrentFileFirmwareVersion
        {
            get
            {
                return this.currentFileFirmwareVersion;
            }

            set
            {
                if (this.currentFileFirmwareVersion == value)
                {
                    return;
                }

                this.currentFileFirmwareVersion = value;
                this.NotifyPropertyChanged(currentFileFirmwareVersionEventArgs);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a error is present about the file selected.
        /// </summary>
        public bool IsFileError
        {
            get
            {
                return this.isFileError;
            }

            set
            {
                if (this.isFileError == value)
                {
                    return;
                }

                this.isFileError = value;
                this.NotifyPropertyChanged(isFileErrorEventArgs);
            }
        }

        // NotifyPropertyChanged handling
        private static readonly PropertyChangedEventArgs firmwareUrlEventArgs = ObservableHelper.CreateArgs<UpdateStateFileSelectionViewModel>(x => x.FirmwareUrl);
        /// <summary>
        /// Event args are built once per type from property expressions and shared by all
        /// instances, and each setter passes its own; the expressions follow a property rename at
        /// compile time.
        /// </summary>
        private static readonly PropertyChangedEventArgs currentFilePathEventArgs = ObservableHelper.CreateArgs<UpdateStateFileSelectionViewModel>(x => x.CurrentFilePath);
        private static readonly PropertyChangedEventArgs fileErrorEventArgs = ObservableHelper.CreateArgs<UpdateStateFileSelectionViewModel>(x => x.FileError);
        private static readonly PropertyChangedEventArgs currentFirmwareVersionEventArgs = ObservableHelper.CreateArgs<UpdateStateFileSelectionViewModel>(x => x.CurrentFirmwareVersion);
        private static readonly PropertyChangedEventArgs currentFileFirmwareVersionEventArgs = ObservableHelper.CreateArgs<UpdateStateFileSelectionViewModel>(x => x.CurrentFileFirmwareVersion);
        private static readonly PropertyChangedEventArgs isFileErrorEventArgs = ObservableHelper.CreateArgs<UpdateStateFileSelectionViewModel>(x => x.IsFileError);
    }
}
