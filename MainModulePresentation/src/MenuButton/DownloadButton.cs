using System;
using System.Windows.Input;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;

namespace MainModulePresentation.MenuButton
{
    /// <summary>
    /// Button that will be displayed in the MainModule module's Shell and will send command to download
    /// parameters from internal memory.
    /// </summary>
    [CLSCompliant(false)]
    public class DownloadButton : DefaultButton
    {
        #region Fields

        /// <summary>
        /// Namespace key under which the localized tooltip and label resources of this module are
        /// looked up.
        /// </summary>
        private const string ResourceKey = "http://zallanex-electric.com/2017/modules/MainModule";

        /// <summary>
        /// One routed command is shared by every instance, created once in the static constructor.
        /// </summary>
        private static RoutedCommand DownloadButtonRoutedCommand;

        /// <summary>
        /// Command associated with the DownloadButton button for download parameters from the sensor.
        /// </summary>
        public static AlvatroRoutedCommand DownloadButtonALVATROCommand;

        #endregion

        #region Constructors

        static DownloadButton()
        {
            // Command bindings elsewhere must use this same instance; a second RoutedCommand with
            // the same name would not match.
            DownloadButtonRoutedCommand = new RoutedCommand("MyDownloadButton", typeof(DownloadButton));
            DownloadButtonALVATROCommand = new AlvatroRoutedCommand(DownloadButtonRoutedCommand);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadButton" /> class.
        /// </summary>
        /// <param name="provider">The Localization provider given for retrieve resource object.</param>
        public DownloadButton(ILocalizationProvider provider)
            : base(provider, ResourceKey, "MainWindowMenuDownloadTooltip", "Download", 201)
        {
        }

        #endregion

        /// <summary>
        /// Gets the command. Command can be a name or an object that implementing ICommand.
        /// </summary>
        public override ICommand Command => DownloadButtonRoutedCommand;

        /// <summary>
        /// Gets the automation id.
        /// </summary>
        public override string AutomationId
        {
            // Stable identifier used by UI automation to find this button.
            get { return "DownloadButton"; }
        }
    }
}
