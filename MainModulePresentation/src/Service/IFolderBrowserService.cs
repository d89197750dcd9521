/*
 * Contract for a folder-picker dialog. Set Description, InitialFolderName and ShowNewFolderButton,
 * call ShowDialog, then read FolderName.
 */
namespace MainModulePresentation.Service
{
    using System;
    using System.ComponentModel;
    using Gat.Controls;

    public interface IFolderBrowserService
    {
        string Description { get; set; }

        string FolderName { get; set; }

        Environment.SpecialFolder InitialFolderName { get; set; }

        bool ShowNewFolderButton { get; set; }

        bool? ShowDialog();
    }
}
