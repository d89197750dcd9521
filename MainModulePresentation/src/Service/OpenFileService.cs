/*
 * Opens files through a WPF dialog view model rather than a system dialog. The directory and
 * filter are kept in the service's own fields and pushed into whichever OpenDialogViewModel is
 * current; that view model is created on first access. ShowDialog builds a fresh view model,
 * replays the stored directory and filter into it, fills its labels from the translation resources
 * and shows it. The chosen path is then read straight from the view model through FileName.
 */
using System;
using System.IO;

using JaldeMex.XXSoftware.Common;
using Resource = JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.Service
{
    using Gat.Controls;

    using Cinch;

    using System.Windows;
   
    [CLSCompliant(false)]
    public class OpenFileService : IOpenFileService
    {
        
        /// <summary>
        /// Service-side copy of the directory, so ShowDialog can apply it again to the view model
        /// it creates.
        /// </summary>
        private string _InitialDirectory;
        /// <summary>
        /// Last string given to Filter. While it is null, ShowDialog leaves the new view model's
        /// filter list as it is.
        /// </summary>
        private string _FullFilter;
        /// <summary>
        /// Pure WPF implementation
        /// </summary>
        private OpenDialogViewModel openDialogViewModel;
        
        /// <summary>
        /// Shows the open dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns>State of dialog box</returns>
        public bool? ShowDialog(Window owner)
        {
            try
            {
                //wpf version
                OpenDialogViewModel = new OpenDialogView().DataContext as OpenDialogViewModel;
                // Because the view model is replaced first, this assignment and the filter
                // assignment below write the stored values into the new instance.
                InitialDirectory = _InitialDirectory;
                if (_FullFilter != null)
                {
                    Filter = _FullFilter;
                }
                OpenDialogViewModel.Owner = owner;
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
                OpenDialogViewModel.UpdateFolder();
                return OpenDialogViewModel.Show();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            // Reads the current view model, so after ShowDialog it returns the selection made in
            // that dialog.
            get { return OpenDialogViewModel.SelectedFilePath; }
            set
            {
                // A value containing the platform separator is taken as a full path; a bare name
                // is joined to InitialDirectory, e.g. C:\Data and log.txt give C:\Data\log.txt on
                // Windows. A null value throws on Contains.
                if (value.Contains(Path.DirectorySeparatorChar.ToString()))
                {
                    OpenDialogViewModel.SelectedFilePath = value;
                }
                else
                {
                    OpenDialogViewModel.SelectedFilePath = Path.Combine(InitialDirectory, value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the filter.
        /// </summary>
        /// <value>The filter.</value>
        public string Filter
        {
            // Returns only the first entry's FullName, not the whole string given to the setter,
            // and needs at least one entry.
            get { return OpenDialogViewModel.FileFilterExtensions[0].FullName; }
            set 
            { 
                
                //wpf version
                _FullFilter = value;
                OpenDialogViewModel.FileFilterExtensions.Clear();
                // Parts alternate description and pattern, so "Text|*.txt|All|*.*" yields
                // "Text|*.txt" and "All|*.*", and the first becomes selected. An odd part count,
                // including an empty string, makes filterList[x + 1] run past the end and throw.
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
        /// <value>The initial directory.</value>
        public string InitialDirectory 
        {
            get { return _InitialDirectory; }
            set 
            { 
                // Kept in the field for ShowDialog to reapply, and also applied to the view model
                // at once; the lazy getter creates that view model if none exists yet.
                _InitialDirectory = value;
                OpenDialogViewModel.DateFormat = Resource.Translation.OpenDialogDateFormat;
                OpenDialogViewModel.SetSelectedFolder(value);
            }
        }

        /// <summary>
        /// Gets or sets the open dialog view model used in pure WPF mode
        /// </summary>
        /// <value>The open dialog view model.</value>
        public OpenDialogViewModel OpenDialogViewModel 
        { 
            get
            {
                // Built from a new OpenDialogView's DataContext; if that is not an
                // OpenDialogViewModel, the result is null and the next access tries again.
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
