using System;
using System.Windows;
using System.Windows.Input;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;

namespace MainModulePresentation.MenuButton
{
    /// <summary>
    /// ToolBar.MenuButton MenuItem of XXBoxFirmwareUpdateItem button.
    /// </summary>
    [CLSCompliant(false)]
    public class XXBoxFirmwareUpdateItem : ToolBarMenuButtonMenuItem
    {
        #region Fields

        /// <summary>
        /// Namespace key under which the localized label and tooltip of this module are looked up.
        /// </summary>
        private const string ResourceKey = "http://zallanex-electric.com/2017/modules/MainModule";

        private static RoutedCommand XXBoxFirmwareUpdateItemRoutedCommand;

        /// <summary>
        /// Public command wrapper that other code binds handlers to; it wraps the routed command
        /// below.
        /// </summary>
        public static AlvatroRoutedCommand XXBoxFirmwareUpdateItemALVATROCommand;

        #endregion

        #region Constructors

        static XXBoxFirmwareUpdateItem()
        {
            // The owner type is the base menu item class, not this class; handlers must bind to
            // this exact command instance.
            XXBoxFirmwareUpdateItemRoutedCommand = new RoutedCommand("MyXXBoxFirmwareUpdateItem", typeof(ToolBarMenuButtonMenuItem));
            XXBoxFirmwareUpdateItemALVATROCommand = new AlvatroRoutedCommand(XXBoxFirmwareUpdateItemRoutedCommand);
        }

        /// <summary>
        /// Label and tooltip are resolved once, at construction, so a later language change is not
        /// reflected in this item.
        /// </summary>
        public XXBoxFirmwareUpdateItem(ILocalizationProvider provider)
            : base(provider.GetLocalizedData(ResourceKey, "MainWindowMenuHelpXXboxLbl"),
                    provider.GetLocalizedData(ResourceKey, "MainWindowMenuHelpXXboxTooltip"))
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the command. Command can be a name or an object that implementing ICommand.
        /// </summary>
        public override ICommand Command => XXBoxFirmwareUpdateItemRoutedCommand;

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
            get { return "XXBoxFirmwareUpdateItem"; }
        }

        #endregion
    }
}
