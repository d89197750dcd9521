using System;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using ALVATRO.ToolPattern.Presentation.Commands;

namespace ALVATRO.ToolPattern.Presentation.Shell
{
    /// <summary>
    /// The main window of the workbench. Started is raised once the window is shown.
    /// </summary>
    public interface IShell
    {
        event EventHandler Started;

        Window Root { get; }
    }

    /// <summary>
    /// The shell's working area: commands added here are bound on the shell window.
    /// </summary>
    public interface IViewPort : IDisposable
    {
        void AddCommand(AlvatroRoutedCommand command);
    }

    /// <summary>
    /// What the shell shows of the current document (the title shows the project name).
    /// </summary>
    public class ViewPortMetadata : INotifyPropertyChanged
    {
        private string projectName;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ProjectName
        {
            get { return projectName; }
            set
            {
                projectName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ProjectName"));
            }
        }
    }

    /// <summary>
    /// The shell's standard commands; the shell and the modules bind them on the shell window.
    /// </summary>
    public static class ShellCommands
    {
        public static readonly RoutedUICommand New = ApplicationCommands.New;
        public static readonly RoutedUICommand Open = ApplicationCommands.Open;
        public static readonly RoutedUICommand Save = ApplicationCommands.Save;
        public static readonly RoutedUICommand Print = ApplicationCommands.Print;
        public static readonly RoutedUICommand Settings = new RoutedUICommand("Settings", "Settings", typeof(ShellCommands));
        public static readonly RoutedUICommand About = new RoutedUICommand("About", "About", typeof(ShellCommands));
    }
}
