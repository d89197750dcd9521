using JaldeMex.XXSoftware.BusinessModel.ServiceInterface;
using System;
using System.Windows.Forms;

namespace MainModulePresentation.Service
{
    /// <summary>
    /// Define folder browser service interface
    /// </summary>
    [CLSCompliant(false)]
    public sealed class FolderBrowserService : IFolderBrowserService, IDisposable
    {
        #region Private Fields
        private FolderBrowserDialog dialog;
        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderBrowserService" /> class.
        /// </summary>
        /// <param name="settingService">The setting service.</param>
        public FolderBrowserService(IUserSettingService settingService)
        {
            // One dialog instance is kept for the life of the service, so the chosen path persists
            // between calls to ShowDialog.
            dialog = new FolderBrowserDialog(); 

            InitialFolderName = System.Environment.SpecialFolder.Personal;

            // The root is set before the selected path; the path starts at the user's default save
            // directory.
            FolderName = settingService.GetDefaultSaveDirectory();
        }

        #endregion Public Constructors

        #region Public Properties
        /// <summary>
        /// Gets or sets the name of the folder.
        /// </summary>
        /// <value>The name of the folder.</value>
        public string FolderName
        {
            get { return dialog.SelectedPath; }
            set { dialog.SelectedPath = value; }
        }

        /// <summary>
        /// Gets or sets the name of the initial folder.
        /// </summary>
        /// <value>The name of the initial folder.</value>
        public Environment.SpecialFolder InitialFolderName
        {
            get { return dialog.RootFolder; }
            set { dialog.RootFolder = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the form should show the "Make New Folder" button.
        /// </summary>
        /// <value><c>true</c> if [show new folder button]; otherwise, <c>false</c>.</value>
        public bool ShowNewFolderButton
        {
            get { return dialog.ShowNewFolderButton; }
            set { dialog.ShowNewFolderButton = value; }
        }
        #endregion Public Properties

        /// <summary>
        /// Display a dialog.
        /// </summary>
        /// <returns></returns>
        public bool? ShowDialog()
        {
            bool? result = null;
            DialogResult dialogResult = dialog.ShowDialog();
            // Anything other than OK counts as false, so the result is never null.
            switch (dialogResult)
            {
                case DialogResult.OK:
                    result = true;
                    break;
                case DialogResult.Cancel:
                    result = false;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Releases the dialog.
        /// </summary>
        public void Dispose()
        {
            if (dialog != null)
            {
                dialog.Dispose();
            }

            // There is no finalizer; SuppressFinalize has no effect, but it does no harm.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Gets or sets the description shown in the dialog.
        /// </summary>
        public string Description
        {
            get
            {
                return dialog.Description;
            }
            set
            {
                dialog.Description = value;
            }
        }
    }
}
