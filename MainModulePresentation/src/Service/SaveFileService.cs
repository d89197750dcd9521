/*
 * Saves files through the same WPF dialog view model used for opening, switched to save mode.
 * Unlike the open service, it holds the directory, file name and filter in fields. Each ShowDialog
 * call builds a fresh view model and replays them in order: directory, then file name, then
 * filter. After the dialog closes, the selected path is written back through FileName, so callers
 * read the result from the field. OverwritePrompt and FilterIndex are fixed values whose setters
 * do nothing.
 */
using Cinch;
using System;
using System.IO;
using JaldeMex.XXSoftware.Common;
using Resource = JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.Service
{
    using Gat.Controls;

    using System.Windows;

    /// <summary>
    /// Save file dialog service based on the WPF open dialog.
    /// </summary>
    [CLSCompliant(false)]
    public class SaveFileService : ISaveFileService
    {
        /// <summary>
        /// Created lazily by the property below and replaced on every ShowDialog call.
        /// </summary>
        private OpenDialogViewModel openDialogViewModel;
        private string _InitialDirectory;
        /// <summary>
        /// Full path last assigned through FileName, already joined with the directory when only a
        /// bare name was given; FileName's getter returns it.
        /// </summary>
        private string _InitialFile;
        private string _FullFilter;

        /// <summary>
        /// Shows the save dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns>State of dialog box</returns>
        public bool? ShowDialog(Window owner)
        {
            try
            {
                OpenDialogViewModel = new OpenDialogView().DataContext as OpenDialogViewModel;
                OpenDialogViewModel.Owner = owner;
                // The directory must be in place before FileName is replayed, because a bare file
                // name is combined with InitialDirectory.
                InitialDirectory = _InitialDirectory;
                // With no file name set yet, the dialog opens without one.
                if (_InitialFile != null)
                {
                    FileName = _InitialFile;
                }

                if (_FullFilter != null)
                {
                    Filter = _FullFilter;
                }

                OpenDialogViewModel.Caption = Resource.Translation.OpenDialogOpen;
                OpenDialogViewModel.OpenText = Resource.Translation.OpenDialogOpen;
                OpenDialogViewModel.SaveText = Resource.Translation.OpenDialogSave;
                OpenDialogViewModel.CancelText = Resource.Translation.MessageBoxCancel;
                OpenDialogViewModel.FileNameText = Resource.Translation.OpenDialogFilename;
                OpenDialogViewModel.FileFilterText = Resource.Translation.OpenDialogFilter;
                OpenDialogViewModel.TypeText = Resource.Translation.OpenDialogType;
                OpenDialogViewModel.SizeText = Resource.Translation.OpenDialogSize;
                OpenDialogViewModel.DateText = Resource.Translation.OpenDialogDate;
                OpenDialogViewModel.NameText = Resource.Translation.OpenDialogName;
                OpenDialogViewModel.DateFormat = Resource.Translation.OpenDialogDateFormat;
                OpenDialogViewModel.MessageBoxYes = Resource.Translation.MessageBoxYes;
                OpenDialogViewModel.MessageBoxNo = Resource.Translation.MessageBoxNo;
                OpenDialogViewModel.MessageBoxOverwrite = Resource.Translation.OpenDialogOverwriteFile;
                // Puts the shared dialog into save mode. The yes, no and overwrite texts just
                // above are assigned in this service but not in the open one.
                OpenDialogViewModel.IsSaveDialog = true;
                OpenDialogViewModel.UpdateFolder();

                bool? returnValue = OpenDialogViewModel.Show();


                // The path is copied back whatever Show returned, so FileName changes whenever the
                // view model holds a path, even after a cancel. Going through the setter updates
                // both _InitialFile and the view model.
                if (OpenDialogViewModel.SelectedFilePath != null)
                {
                    FileName = OpenDialogViewModel.SelectedFilePath;
                }

                return returnValue;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Input is path of the file or only name of it.
        /// </summary>
        public string FileName
        {
            get { return _InitialFile; }
            set
            {
                string fileName = string.Empty;
                // A value containing the platform separator is kept as is; a bare name is joined
                // to InitialDirectory, e.g. C:\Out and report.csv give C:\Out\report.csv on
                // Windows. A null value throws, and so does a bare name while InitialDirectory is
                // null.
                if (value.Contains(Path.DirectorySeparatorChar.ToString()))
                {
                    fileName = value;
                }
                else
                {
                    fileName = Path.Combine(InitialDirectory, value);
                }
                _InitialFile = fileName;
                OpenDialogViewModel.SelectedFilePath = fileName;
            }
        }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        public string Filter
        {
            // Returns the whole string as given, while the open service returns only the first
            // entry's name.
            get { return _FullFilter; }
            set
            {
                _FullFilter = value;
                OpenDialogViewModel.FileFilterExtensions.Clear();
                // Parts are taken as description and pattern pairs, so "CSV|*.csv|All|*.*" gives
                // two entries and the first is selected. An odd part count runs past the array end
                // and throws.
                string[] filterList = _FullFilter.Split('|');
                for (int x = 0; x < filterList.Length; x += 2)
                {
                    string filter = filterList[x] + "|" + filterList[x + 1];
                    OpenDialogViewModel.FileFilterExtensions.Add(new Gat.Controls.Model.FileFilter(filter));
                }
                OpenDialogViewModel.SelectedFileFilterExtension = OpenDialogViewModel.FileFilterExtensions[0];
            }
        }

        /// <summary>
        /// Gets or sets the initial directory.
        /// </summary>
        public string InitialDirectory
        {
            get { return _InitialDirectory; }
            set 
            { 
                _InitialDirectory = value;
                OpenDialogViewModel.DateFormat = Resource.Translation.OpenDialogDateFormat;
                OpenDialogViewModel.SetSelectedFolder(value);
            }
        }

        /// <summary>
        /// Always reports false and ignores assignments.
        /// </summary>
        public bool OverwritePrompt
        {
            get
            {
                return false;
            }
            set { ; }
        }

        /// <summary>
        /// Always reports 1 and ignores assignments, whichever filter is chosen in the dialog.
        /// </summary>
        public int FilterIndex
        {
            get
            {
                return 1;
            }
            set { ; }
        }
        
        /// <summary>
        /// Gets or sets the open dialog view model used in pure WPF mode
        /// </summary>
        /// <value>The open dialog view model.</value>
        public OpenDialogViewModel OpenDialogViewModel
        {
            get
            {
                // Built from a new OpenDialogView's DataContext on first access; a DataContext of
                // another type leaves it null.
                if (this.openDialogViewModel == null)
                {
                    this.openDialogViewModel = new OpenDialogView().DataContext as OpenDialogViewModel;
                }

                return this.openDialogViewModel;
            }

            set { this.openDialogViewModel = value; }
        }
    }
}
