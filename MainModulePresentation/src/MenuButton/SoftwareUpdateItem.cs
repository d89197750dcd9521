using System;
using System.Windows;
using System.Windows.Input;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;

namespace MainModulePresentation.MenuButton
{
    /// <summary>
    /// ToolBar.MenuButton MenuItem of SoftwareUpdateItem button.
    /// </summary>
    [CLSCompliant(false)]
    public class SoftwareUpdateItem : ToolBarMenuButtonMenuItem
    {
        /// <summary>
        /// Namespace key under which the localized label and tooltip of this module are looked up.
        /// </summary>
        private const string ResourceKey = "http://zallanex-electric.com/2017/modules/MainModule";

        /// <summary>
        /// One routed command is shared by every instance, created once in the static constructor.
        /// </summary>
        private static RoutedCommand SoftwareUpdateItemRoutedCommand;

        /// <summary>
        /// Command associated with the SoftwareUpdateItem menu item.
        /// </summary>
        public static AlvatroRoutedCommand SoftwareUpdateItemALVATROCommand;

        static SoftwareUpdateItem()
        {
            // The owner type is the base menu item class, not this class; handlers must bind to
            // this exact command instance.
            SoftwareUpdateItemRoutedCommand = new RoutedCommand("MySoftwareUpdateItem", typeof(ToolBarMenuButtonMenuItem));
            SoftwareUpdateItemALVATROCommand = new AlvatroRoutedCommand(SoftwareUpdateItemRoutedCommand);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoftwareUpdateItem"/> class.
        /// </summary>
        /// <param name="provider">The Localization provider given for retrieve resource object.</param>
        public SoftwareUpdateItem(ILocalizationProvider provider)
            : base(provider.GetLocalizedData(ResourceKey, "MainWindowMenuHelpUpdateLbl"), provider.GetLocalizedData(ResourceKey, "MainWindowMenuHelpUpdateTooltip"))
        {
        }

        /// <summary>
        /// Gets the command. Command can be a name or an object that implementing ICommand.
        /// </summary>
        public override ICommand Command => SoftwareUpdateItemRoutedCommand;

        /// <summary>
        /// Gets icon of the button. Icon can be a path or object that convertable to icon control.
        /// </summary>
        public override object Icon => Application.Current.FindResource("Tools");

        /// <summary>
        /// Gets the automation id.
        /// </summary>
        public override string AutomationId
        {
            // Stable identifier used by UI automation to find this menu item.
            get { return "SoftwareUpdateItem"; }
        }
    }
}
