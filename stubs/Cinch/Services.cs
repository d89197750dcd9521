// Stand-in for Cinch's UI service contracts, as this program uses them: message boxes and their
// results / icons, open and save file dialogs, and the visualizer service (injected, no member used,
// so its implementation here is empty).
// The program implements them itself (SensorMessageBoxService, OpenFileService, SaveFileService).
using System.Windows;

namespace Cinch
{
    public enum CustomDialogResults
    {
        None,
        OK,
        Cancel,
        Yes,
        No
    }

    public enum CustomDialogIcons
    {
        Information,
        Question,
        Exclamation,
        Stop,
        Warning
    }

    public interface IMessageBoxService
    {
        void ShowError(string message);

        void ShowInformation(string message);

        CustomDialogResults ShowYesNo(string message, CustomDialogIcons icon);

        CustomDialogResults ShowYesNoCancel(string message, CustomDialogIcons icon);

        CustomDialogResults ShowOkCancel(string message, CustomDialogIcons icon);
    }

    public interface IOpenFileService
    {
        string FileName { get; set; }

        string Filter { get; set; }

        string InitialDirectory { get; set; }

        bool? ShowDialog(Window owner);
    }

    public interface ISaveFileService
    {
        string FileName { get; set; }

        string Filter { get; set; }

        string InitialDirectory { get; set; }

        int FilterIndex { get; set; }

        bool? ShowDialog(Window owner);
    }

    public interface IUIVisualizerService
    {
    }

    /// <summary>The implementation to register for IUIVisualizerService: view models take it in, and call none of its members.</summary>
    public class UIVisualizerService : IUIVisualizerService
    {
    }
}
