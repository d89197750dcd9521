/*
 * Builds the main window's menu commands and runs their actions against the project, file dialog,
 * communication and sensor counter services. Each command is a MenuItemViewModel built in the
 * constructor from an action lambda and a condition lambda. Every condition requires the
 * communication state to be None, so these menus stay blocked while the device is busy. New and
 * Open protect unsaved changes by offering to run the Save command first. Save opens its dialog
 * through ExecuteFileSave, which other code can also reach as a mediator message. Download and
 * Upload connect, compare the device's sensor reference with the project's, then transfer
 * parameters; every action catches its exceptions, logs them and passes them to TreatException.
 */
using Cinch;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using JaldeMex.XXSoftware.BusinessModel.Exception;
using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using JaldeMex.XXSoftware.Common.Resource;
using MainModulePresentation.Views.XXBoxUpdate;
using System;
using System.Printing;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Xps;
using System.Windows.Markup;
using MainModulePresentation.Service;
using ALVATRO.ToolPattern.Logging;

namespace MainModulePresentation.View.Menu
{
    [CLSCompliant(false)]
    public class MenuViewModel : MainModulePresentation.ViewModel.ViewModelBase
    {
        #region Field

        /// <summary>
        /// Passed as the first argument of every Logger.Error call in this class, so all menu
        /// errors are logged under one key.
        /// </summary>
        private const uint GuiViewLogKey = 2;

        /// <summary>
        /// ExecuteFileSave runs outside the constructor, so the dialog, settings and project
        /// services it needs are kept as fields. The other services reach the command lambdas only
        /// as captured constructor parameters.
        /// </summary>
        private IProjectService projectService;
        private ISaveFileService saveFileService;
        private IOpenFileService openFileService;
        private IUserSettingService userSettingService;
        private IParameterService parameterService;
        private IPopupService _popupService;

        #endregion

        #region Commands

        /// <summary>
        /// Each item is assigned once in the constructor. The File items have private setters,
        /// while the Tools and exchange items can also be replaced from outside.
        /// </summary>
        public MenuItemViewModel FileNew { get; private set; }

        public MenuItemViewModel FileOpen { get; private set; }

        public MenuItemViewModel FileSave { get; private set; }

        public MenuItemViewModel FilePrint { get; private set; }

        public MenuItemViewModel ToolsFactorySettings { get; set; }
        
        public MenuItemViewModel ToolsXXBoxFirmwareUpdate { get; set; }

        public MenuItemViewModel ToolsSoftwareUpdate { get; set; }

        public MenuItemViewModel Upload { get; set; }

        public MenuItemViewModel Download { get; set; }

        #endregion

        #region Constructor

        public MenuViewModel(IMessageBoxService msgBoxService, ISaveFileService saveFileService, IOpenFileService openFileService, IProjectService projectService, 
                             IUserSettingService userSettingService, IParameterService paramService, ICommunicationService comService, IUIVisualizerService visulizerService,
                             IPopupService popupService, IComSessionService comSessionService,
                             IViewModelResolver resolver, IConfigurationProvider appSettings,
                             ISoftwareUpdaterService updateService,
                             IBootloaderService bootloaderService,
                             ILogService logService,
                             IUsbNotificationService usbNotificationService,
                             ISutBrickService sutBrickService) :
                             base(msgBoxService, logService)
        {
            // Registration with the Cinch mediator lets the EXECUTE_SAVE_FILE sink below receive
            // messages sent by other view models.
            Mediator.Instance.Register(this);

            this.saveFileService = saveFileService;
            this.openFileService = openFileService;
            this.projectService = projectService;
            this.userSettingService = userSettingService;
            this.parameterService = paramService;
            this._popupService = popupService;

            #region File Menu Commands
            FileNew = new MenuItemViewModel(msgBoxService, comService, logService, x =>
            {
                try
                {
                    bool openNewFile = true;

                    // The prompt appears only when a project is open and has unsaved changes.
                    // Answering No leaves openNewFile true, so the changes are discarded.
                    if (projectService.CurrentProject != null && projectService.CurrentProject.HasModification == true)
                    {
                        switch (msgBoxService.ShowYesNoCancel(Translation.MenuFileNewPendingModificationLossMessage, CustomDialogIcons.Warning))
                        {
                            case CustomDialogResults.Yes:
                                // Yes saves first. A cancelled or failed save leaves the changes
                                // unsaved, and then no new project replaces them.
                                FileSave.ItemCommand.Execute(null);
                                openNewFile = projectService.CurrentProject.HasModification != true;
                                break;

                            case CustomDialogResults.Cancel:
                            case CustomDialogResults.None:
                                openNewFile = false;
                                break;
                        }
                    }

                    if (openNewFile == true)
                    {
                        // Also reached directly when no project is open.
                        projectService.CreateNewProject();
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(GuiViewLogKey, "FILE -> NEW", null, e);
                    TreatException(e);
                }
            }, () => { return comService.CurrentState == CommunicationState.None; }, true);

            FileOpen = new MenuItemViewModel(msgBoxService, comService, logService, x =>
            {
                try
                {
                    bool openFile = true;

                    // Same guard as File New: No discards the changes, while Cancel or a closed
                    // dialog aborts the open.
                    if (projectService.CurrentProject != null && projectService.CurrentProject.HasModification == true)
                    {
                        switch (msgBoxService.ShowYesNoCancel(Translation.MenuFileOpenPendingModificationLossMessage, CustomDialogIcons.Warning))
                        {
                            case CustomDialogResults.Yes:
                                FileSave.ItemCommand.Execute(null);
                                // ExecuteFileSave swallows its own errors, so the modification
                                // flag is the only sign here of whether the save took effect.
                                openFile = projectService.CurrentProject.HasModification != true;
                                break;

                            case CustomDialogResults.Cancel:
                            case CustomDialogResults.None:
                                openFile = false;
                                break;
                        }
                    }
                    
                    if (openFile == true)
                    {
                        // A file dialog filter is display text and pattern joined by a bar, so
                        // only .CFXX project files are listed.
                        openFileService.Filter = string.Format("{0}|{1}", Translation.MenuFileDialogFilterDescription, "*.CFXX");
                        openFileService.InitialDirectory = userSettingService.GetDefaultSaveDirectory();
                        // With no WPF Application object, the dialog is shown with a null owner.
                        Window mainWindow = System.Windows.Application.Current == null ? null : System.Windows.Application.Current.MainWindow;
                        // The wait cursor covers the time the dialog takes to appear. The catch
                        // block restores the default cursor too, so an exception cannot leave it
                        // spinning.
                        Cursor.Current = Cursors.WaitCursor;
                        bool? result = openFileService.ShowDialog(mainWindow);
                        Cursor.Current = Cursors.Default;
                        // A null or false result means the user cancelled, and the current project
                        // stays loaded.
                        if (result == true)
                        {
                            projectService.OpenProject(openFileService.FileName);
                        }
                    }
                }
                catch (Exception e)
                {
                    Cursor.Current = Cursors.Default;
                    Logger.Error(GuiViewLogKey, "FILE -> OPEN", null, e);
                    TreatException(e);
                }
            }, () => { return comService.CurrentState == CommunicationState.None; }, true);

            FileSave = new MenuItemViewModel(msgBoxService, comService, logService, x =>
            {
                // The argument is passed as null because ExecuteFileSave does not read its
                // parameter.
                ExecuteFileSave(null);
            }, () => { return projectService.CurrentProject != null && projectService.CurrentProject.HasModification == true && comService.CurrentState == CommunicationState.None; }, true);

            FilePrint = new MenuItemViewModel(msgBoxService, comService, logService, x =>
            {
                try
                {
                    // create flowDocument with print template (resource dictionnary)
                    FlowDocument template = (FlowDocument)XamlReader.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("MainModulePresentation.Views.Menu.PrintProjectTemplate.xaml"));
                    // Bindings inside the template resolve against the print model supplied by the
                    // project service.
                    template.DataContext = projectService.GetPrintModel();

                    // open print dialog box to request print option using PrintDialog class

                    System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                    if (printDialog.ShowDialog() == true)
                    {
                        // The print counter is raised only once the user has confirmed the print
                        // dialog, and only when a SutConnect instance exists.
                        if (sutBrickService.SutConnect != null)
                        {
                            // Increase print counter
                            sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductPrintConfigCounter, 1);
                        }

                        // format page to print
                        template.ColumnWidth = printDialog.PrintableAreaWidth;
                        template.PageWidth = printDialog.PrintableAreaWidth;
                        template.PageHeight = printDialog.PrintableAreaHeight - 60;

                        // print the page
                        XpsDocumentWriter writer = PrintQueue.CreateXpsDocumentWriter(printDialog.PrintQueue);

                        // The wrapper gets the full printable area and a margin of 10 by 20. Its
                        // constructor then resets the inner page size to the area minus twice the
                        // margin, replacing the sizes set on the template above.
                        PrintPaginator paginator = new PrintPaginator(((IDocumentPaginatorSource)template).DocumentPaginator,
                            new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight), new Size(10, 20));
                        // Pagination is forced to finish first, so PageCount is final when each
                        // footer prints its page total.
                        paginator.ComputePageCount();

                        // paginated print for many pages
                        writer.Write(paginator);   
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(GuiViewLogKey, "FILE -> PRINT", null, e);
                    TreatException(e);
                }
            }, () => 
            { 
                // Printing needs a selected sensor, since the print model describes the current
                // sensor.
                return projectService.CurrentProject != null && projectService.CurrentProject.CurrentSensor != null 
                       && comService.CurrentState == CommunicationState.None; 
            }, true);

            #endregion
            #region Tools Menu Commands

            ToolsFactorySettings = new MenuItemViewModel(msgBoxService, comService, logService, x =>
            {
                try
                {
                    if (msgBoxService.ShowYesNo(Translation.MenuToolsFactorySettingsWarningMessage, CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                    {
                        // Confirming calls SelectSensor again with the current sensor's own
                        // reference. The availability check only tests HasCurrentSensor before
                        // this dereference.
                        this.projectService.SelectSensor(this.projectService.CurrentProject.CurrentSensor.Reference);
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(GuiViewLogKey, "TOOLS -> Factory settings", null, e);
                    TreatException(e);
                }
            }, () => { return projectService.HasCurrentSensor && comService.CurrentState == CommunicationState.None; }, true);
            
            ToolsXXBoxFirmwareUpdate = new MenuItemViewModel(msgBoxService, comService, logService, x =>
            {
                try
                {
                    // A fresh update view model is built on every click from the captured
                    // constructor services. It uses the base class's MessageBoxService property
                    // rather than the msgBoxService parameter.
                    _popupService.ShowPopup(typeof(XXBoxUpdateView), new XXBoxUpdateViewModel(MessageBoxService, openFileService, 
                    appSettings, bootloaderService, comSessionService, logService, usbNotificationService, sutBrickService), null, true);
                }
                catch (Exception e)
                {
                    Logger.Error(GuiViewLogKey, "HELP -> XXBoxUpdate", null, e);
                    TreatException(e);
                }
            }, () => { return comService.CurrentState == CommunicationState.None; }, true);
            
            ToolsSoftwareUpdate = new MenuItemViewModel(msgBoxService, comService, logService, x =>
            {
                try
                {
                    // Exceptions from the update check are logged under the same error path as the
                    // other commands.
                    updateService.CheckForUpdate();
                }
                catch (Exception e)
                {
                    Logger.Error(GuiViewLogKey, "HELP -> Update", null, e);
                    TreatException(e);
                }
            }, () => { return comService.CurrentState == CommunicationState.None; }, true);

            #endregion
            #region Exchange Menu Commands

            Download = new MenuItemViewModel(msgBoxService, comService, logService, x =>
             {
                 try
                 {
                     // The confirmation text is joined to the connection instructions by a blank
                     // line, with the alert line added after a single newline.
                     string message = Translation.MenuDownloadConfirmationMessage + "\n\n" + Translation.CommunicationConnectMessage;
                     message = message +"\n" +Translation.CommunicationConnectMessageAlertError;
                     if (msgBoxService.ShowOkCancel(message, CustomDialogIcons.Question) == CustomDialogResults.OK)
                     {
                         // The counter is raised as soon as the user confirms, before any
                         // connection attempt. A failed connect therefore still counts.
                         if (sutBrickService.SutConnect != null)
                         {
                         // Increase download counter
                         sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductDownloadConfigCounter, 1);
                         }

                         // The in-progress status entry is logged before connecting. If TryConnect
                         // fails, ResetCurrent is called instead of logging an error.
                         LogService.InsertLog(() => { return Translation.MainWindowStatusBarDownloadInProgressLbl; }, LogType.Normal);

                         // Connect and verify sensor reference
                        if (comSessionService.TryConnect(false))
                        {
                            string referenceCommuncation = comService.GetReferenceSensor();
                            // CheckCommunicationReady receives the reference before the empty
                            // check, so it may be called with an empty or null value.
                            projectService.CheckCommunicationReady(referenceCommuncation);
                            // With no sensor answering, the session is closed and the user is told
                            // directly. The return skips the catch block, so nothing reaches
                            // TreatException.
                            if (string.IsNullOrEmpty(referenceCommuncation))
                            {
                                comSessionService.Disconnect();
                                LogService.InsertLog(() => { return Translation.MainWindowCommunicationNoSensorConnected; }, LogType.Error);
                                msgBoxService.ShowError(Translation.MainWindowCommunicationNoSensorConnected);
                                return;
                            }

                            // A device whose reference differs from the project's sensor would
                            // receive the wrong parameters. The exception aborts the transfer, and
                            // the catch block then disconnects.
                            if (referenceCommuncation != this.projectService.CurrentProject.CurrentSensor.Reference)
                            {
                                throw new CommunicationException(string.Format(Translation.MainWindowCommunicationReferenceNotMatchPart1, referenceCommuncation, this.projectService.CurrentProject.CurrentSensor.Reference) + "]["
                                    + Translation.MainWindowCommunicationReferenceNotMatchPart2);
                            }

                            // Write sensor settings in communication
                            projectService.DownloadCurrentSensorParameter();

                            // Mark current project as modified due to downloading
                            projectService.CurrentProject.HasModification = true;
                        }
                        else
                        {
                            LogService.ResetCurrent();
                        }
                     }
                 }
                 catch (Exception e)
                 {
                     // Disconnect runs for any failure, including those raised before a connection
                     // was opened.
                     comSessionService.Disconnect();
                     Logger.Error(GuiViewLogKey, "COM -> DOWNLOAD", null, e);
                     TreatException(e);
                 }
             }, () =>
            {
                // Possible to initiate a download only if sensor project selected and state is idle
                return (projectService.CurrentProject != null && projectService.CurrentProject.CurrentSensor != null &&
                        comService.CurrentState == CommunicationState.None);
            }, true);

            Upload = new MenuItemViewModel(msgBoxService, comService, logService, x =>
            {
                try
                {
                    // Built the same way as the download confirmation, from the upload text and
                    // the same connection lines.
                    string message = Translation.MenuUploadConfirmationMessage + "\n\n" + Translation.CommunicationConnectMessage;
                    message = message + "\n" + Translation.CommunicationConnectMessageAlertError;
                    if (msgBoxService.ShowOkCancel(message, CustomDialogIcons.Question) == CustomDialogResults.OK)
                     {
                         // Counted on confirmation, before connecting, as for download.
                         if (sutBrickService.SutConnect != null)
                         {
                         // Increase upload counter
                         sutBrickService.SutConnect.IncreaseProductCounter(sutBrickService.GroupSelectorGeneral, sutBrickService.ProductUploadConfigCounter, 1);
                         }

                         LogService.InsertLog(() => { return Translation.MainWindowStatusBarUploadInProgressLbl; }, LogType.Normal);

                        // Connect and verify sensor reference
                        if (comSessionService.TryConnect(false))
                        {
                            string referenceCommuncation = comService.GetReferenceSensor();
                            // Receives the reference before it is checked for empty, as in
                            // download.
                            projectService.CheckCommunicationReady(referenceCommuncation);
                            if (string.IsNullOrEmpty(referenceCommuncation))
                            {
                                comSessionService.Disconnect();
                                LogService.InsertLog(() => { return Translation.MainWindowCommunicationNoSensorConnected; }, LogType.Error);
                                msgBoxService.ShowError(Translation.MainWindowCommunicationNoSensorConnected);
                                return;
                            }

                            // On a reference mismatch this path disconnects before throwing, and
                            // the catch block then calls Disconnect again.
                            if (referenceCommuncation != this.projectService.CurrentProject.CurrentSensor.Reference)
                            {
                                comSessionService.Disconnect();
                                throw new CommunicationException(string.Format(Translation.MainWindowCommunicationReferenceNotMatchPart1, referenceCommuncation, projectService.CurrentProject.CurrentSensor.Reference) + "]["
                                    + Translation.MainWindowCommunicationReferenceNotMatchPart2);
                            }

                            // Start upload of sensor settings
                            projectService.UploadCurrentSensorParameter();
                        }
                        else
                        {
                            LogService.ResetCurrent();
                        }
                     }
                 }
                 catch (Exception e)
                 {
                     // Any exception closes the session, whether or not TryConnect was reached.
                     comSessionService.Disconnect();
                     Logger.Error(GuiViewLogKey, "COM -> UPLOAD", null, e);
                     TreatException(e);
                 }
             }, () =>
            {
                /*  Possible to initiate a upload only if a sensor project is selected and state is idle */
                return (projectService.CurrentProject != null && projectService.CurrentProject.CurrentSensor != null &&
                        comService.CurrentState == CommunicationState.None);
            }, true);

            #endregion
        }

        #endregion

        #region Mediator Messages

        /// <summary>
        /// Runs both for the File Save menu item and for EXECUTE_SAVE_FILE mediator messages; the
        /// parameter is never read.
        /// </summary>
        [MediatorMessageSink("EXECUTE_SAVE_FILE")]
        public void ExecuteFileSave(object dummy)
        {
            try
            {
                saveFileService.Filter = string.Format("{0}|{1}", Translation.MenuFileDialogFilterDescription, "*.CFXX");
                saveFileService.InitialDirectory = userSettingService.GetDefaultSaveDirectory();
                // The dialog is prefilled with the project's current file name. With no current
                // project, this line throws NullReferenceException, which the catch below logs and
                // reports.
                saveFileService.FileName = projectService.CurrentProject.FileName;
                Window mainWindow = System.Windows.Application.Current == null ? null : System.Windows.Application.Current.MainWindow;
                Cursor.Current = Cursors.WaitCursor;
                bool? result = saveFileService.ShowDialog(mainWindow);
                Cursor.Current = Cursors.Default;
                // A cancelled dialog leaves the project and its modification flag untouched.
                if (result == true)
                {
                    projectService.SaveProject(saveFileService.FileName);
                }
            }
            catch (Exception e)
            {
                // Restores the cursor in case the exception occurred while the dialog was open.
                Cursor.Current = Cursors.Default;
                Logger.Error(GuiViewLogKey, "FILE -> save", null, e);
                TreatException(e);
            }
        }

        #endregion
    }
}
