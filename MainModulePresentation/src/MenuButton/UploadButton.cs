using System;
using System.Windows.Input;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;

namespace MainModulePresentation.MenuButton
{
    /// <summary>
    /// Button in the menu in the MainModule window that will send command to upload parameters to the internal memory.
    /// </summary>
    [CLSCompliant(false)]
    public class UploadButton : DefaultButton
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
        private static RoutedCommand UploadButtonRoutedCommand;

        /// <summary>
        /// Command associated with the UploadButton button for upload parameters to the sensor.
        /// </summary>
        public static AlvatroRoutedCommand UploadButtonALVATROCommand;

        #endregion

        #region Constructors

        static UploadButton()
        {
            // Command bindings elsewhere must use this same instance; a second RoutedCommand with
            // the same name would not match.
            UploadButtonRoutedCommand = new RoutedCommand("MyUploadButton", typeof(UploadButton));
            UploadButtonALVATROCommand = new AlvatroRoutedCommand(UploadButtonRoutedCommand);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadButton" /> class.
        /// </summary>
        /// <param name="provider">The Localization provider given for retrieve resource object.</param>
        public UploadButton(ILocalizationProvider provider)
            : base(provider, ResourceKey, "MainWindowMenuUploadTooltip", "Upload", 202)
        {
        }

        #endregion

        /// <summary>
        /// Gets the command. Command can be a name or an object that implementing ICommand.
        /// </summary>
        public override ICommand Command => UploadButtonRoutedCommand;

        /// <summary>
        /// Gets the automation id.
        /// </summary>
        public override string AutomationId
        {
            // Stable identifier used by UI automation to find this button.
            get { return "UploadButton"; }
        }
    }
}
