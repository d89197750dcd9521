// Stand-in for Gat.Controls' OpenDialogViewModel: holds the dialog's texts, filters, current folder
// and chosen file, fills its OpenDialogView and shows it modally. Double-clicking a folder (or "..")
// opens it; accepting takes the typed or selected name in the current folder: an open dialog needs an
// existing file, a save dialog adds the filter's extension to a name without one and asks before
// overwriting an existing file.
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Gat.Controls.Model;

namespace Gat.Controls
{
    public class OpenDialogViewModel
    {
        private readonly OpenDialogView view;
        private string currentFolder;

        internal OpenDialogViewModel(OpenDialogView view)
        {
            this.view = view;
            FileFilterExtensions = new ObservableCollection<FileFilter>();
            view.Entries.MouseDoubleClick += (s, e) => Open(view.Entries.SelectedItem as Entry);
            view.Entries.SelectionChanged += (s, e) =>
            {
                Entry entry = view.Entries.SelectedItem as Entry;
                if (entry != null && !entry.IsFolder)
                {
                    view.FileNameBox.Text = entry.Name;
                }
            };
            view.UpButton.Click += (s, e) => Open(new Entry("..", Path.GetDirectoryName(currentFolder), true));
            view.FilterBox.SelectionChanged += (s, e) =>
            {
                SelectedFileFilterExtension = view.FilterBox.SelectedItem as FileFilter;
                UpdateFolder();
            };
            view.AcceptButton.Click += (s, e) => Accept();
        }

        public string Caption { get; set; }
        public string OpenText { get; set; }
        public string SaveText { get; set; }
        public string CancelText { get; set; }
        public string DateText { get; set; }
        public string DateFormat { get; set; }
        public string FileNameText { get; set; }
        public string FileFilterText { get; set; }
        public string NameText { get; set; }
        public string SizeText { get; set; }
        public string TypeText { get; set; }
        public string MessageBoxYes { get; set; }
        public string MessageBoxNo { get; set; }
        public string MessageBoxOverwrite { get; set; }

        public bool IsSaveDialog { get; set; }

        public Window Owner { get; set; }

        /// <summary>The full path of the chosen (or preset) file.</summary>
        public string SelectedFilePath { get; set; }

        public ObservableCollection<FileFilter> FileFilterExtensions { get; private set; }

        public FileFilter SelectedFileFilterExtension { get; set; }

        /// <summary>Makes the folder the current one; a missing or unknown folder gives the user's documents.</summary>
        public void SetSelectedFolder(string folder)
        {
            currentFolder = !string.IsNullOrEmpty(folder) && Directory.Exists(folder)
                ? Path.GetFullPath(folder)
                : Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        }

        /// <summary>Lists the current folder again: its folders, then its files that match the selected filter.</summary>
        public void UpdateFolder()
        {
            if (currentFolder == null)
            {
                SetSelectedFolder(null);
            }
            DirectoryInfo folder = new DirectoryInfo(currentFolder);
            var folders = folder.GetDirectories().Where(d => (d.Attributes & FileAttributes.Hidden) == 0).OrderBy(d => d.Name)
                .Select(d => new Entry(d.Name, d.FullName, true) { Date = Format(d.LastWriteTime) });
            var files = folder.GetFiles().Where(f => (f.Attributes & FileAttributes.Hidden) == 0 && (SelectedFileFilterExtension == null || SelectedFileFilterExtension.Matches(f.Name))).OrderBy(f => f.Name)
                .Select(f => new Entry(f.Name, f.FullName, false)
                {
                    Type = f.Extension.TrimStart('.').ToUpperInvariant(),
                    Size = ((f.Length + 1023) / 1024).ToString("N0", CultureInfo.CurrentCulture) + " KB",
                    Date = Format(f.LastWriteTime)
                });
            view.Entries.ItemsSource = folders.Concat(files).ToList();
            view.FolderText.Text = currentFolder;
        }

        /// <summary>Shows the dialog modally; true when a file was chosen (then in SelectedFilePath).</summary>
        public bool? Show()
        {
            view.Title = Caption;
            view.NameColumn.Header = NameText;
            view.TypeColumn.Header = TypeText;
            view.SizeColumn.Header = SizeText;
            view.DateColumn.Header = DateText;
            view.FileNameLabel.Content = FileNameText;
            view.FilterLabel.Content = FileFilterText;
            view.AcceptButton.Content = IsSaveDialog ? SaveText : OpenText;
            view.CancelButton.Content = CancelText;
            view.FilterBox.ItemsSource = FileFilterExtensions;
            view.FilterBox.SelectedItem = SelectedFileFilterExtension;
            view.FileNameBox.Text = string.IsNullOrEmpty(SelectedFilePath) ? string.Empty : Path.GetFileName(SelectedFilePath);
            if (Owner != null)
            {
                view.Owner = Owner;
            }
            UpdateFolder();
            view.FileNameBox.Focus();
            return view.ShowDialog();
        }

        private string Format(DateTime date)
        {
            return string.IsNullOrEmpty(DateFormat) ? date.ToString(CultureInfo.CurrentCulture) : date.ToString(DateFormat, CultureInfo.CurrentCulture);
        }

        private void Open(Entry entry)
        {
            if (entry == null || entry.Path == null)
            {
                return;
            }
            if (entry.IsFolder)
            {
                currentFolder = entry.Path;
                UpdateFolder();
            }
            else
            {
                view.FileNameBox.Text = entry.Name;
                Accept();
            }
        }

        private void Accept()
        {
            string name = view.FileNameBox.Text.Trim();
            if (name.Length == 0)
            {
                return;
            }
            string path = Path.Combine(currentFolder, name);
            if (Directory.Exists(path))
            {
                currentFolder = Path.GetFullPath(path);
                view.FileNameBox.Text = string.Empty;
                UpdateFolder();
                return;
            }
            if (IsSaveDialog)
            {
                if (Path.GetExtension(path).Length == 0 && SelectedFileFilterExtension != null)
                {
                    path += SelectedFileFilterExtension.DefaultExtension;
                }
                if (File.Exists(path) && !ConfirmOverwrite(path))
                {
                    return;
                }
            }
            else if (!File.Exists(path))
            {
                return;
            }
            SelectedFilePath = Path.GetFullPath(path);
            view.DialogResult = true;
        }

        /// <summary>Asks with the dialog's own texts (MessageBoxOverwrite, MessageBoxYes / No) whether to replace the file.</summary>
        private bool ConfirmOverwrite(string path)
        {
            Window confirm = new Window
            {
                Owner = view,
                Title = Caption,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ShowInTaskbar = false
            };
            Button yes = new Button { Content = MessageBoxYes, IsDefault = true, MinWidth = 80, Margin = new Thickness(4) };
            Button no = new Button { Content = MessageBoxNo, IsCancel = true, MinWidth = 80, Margin = new Thickness(4) };
            yes.Click += (s, e) => confirm.DialogResult = true;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(yes);
            buttons.Children.Add(no);
            StackPanel content = new StackPanel { Margin = new Thickness(8) };
            content.Children.Add(new TextBlock { Text = MessageBoxOverwrite + Environment.NewLine + Path.GetFileName(path), Margin = new Thickness(4, 4, 4, 12) });
            content.Children.Add(buttons);
            confirm.Content = content;
            return confirm.ShowDialog() == true;
        }

        /// <summary>A row of the dialog's list.</summary>
        public sealed class Entry
        {
            internal Entry(string name, string path, bool isFolder)
            {
                Name = name;
                Path = path;
                IsFolder = isFolder;
            }

            public string Name { get; private set; }
            public string Type { get; internal set; }
            public string Size { get; internal set; }
            public string Date { get; internal set; }
            internal string Path { get; private set; }
            internal bool IsFolder { get; private set; }
        }
    }
}
