/*
 * Defines the workbench's standard toolbar items. Each command button pairs one shell command with
 * a fixed order, and the shell sorts the toolbar by it: New 10, Open 20, Save 30, Print 40, Tools
 * 100, Views 110, Full screen 140, Help 150. Menu buttons take a localized header from the toolbar
 * resources and list the entries of the extension point they are given. The About entry takes its
 * texts from the About resources and raises the shell's About command.
 */
using System.Collections.Generic;
using System.Windows.Input;
using ALVATRO.ToolPattern;
using ALVATRO.ToolPattern.Extensibility;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.Shell;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using CommonServiceLocator;

namespace ALVATRO.Workbench.Shell.ToolBars
{
    /// <summary>
    /// A toolbar button raising one of the shell's commands.
    /// </summary>
    public abstract class ShellCommandButton : ToolBarItem
    {
        private readonly ICommand command;
        private readonly int order;

        protected ShellCommandButton(ICommand command, int order)
        {
            this.command = command;
            this.order = order;
        }

        public override ICommand Command
        {
            get { return command; }
        }

        public override int Order
        {
            get { return order; }
        }
    }

    public class NewButton : ShellCommandButton
    {
        public NewButton()
            : base(ShellCommands.New, 10)
        {
        }
    }

    public class OpenButton : ShellCommandButton
    {
        public OpenButton()
            : base(ShellCommands.Open, 20)
        {
        }
    }

    public class SaveButton : ShellCommandButton
    {
        public SaveButton()
            : base(ShellCommands.Save, 30)
        {
        }
    }

    public class PrintButton : ShellCommandButton
    {
        public PrintButton()
            : base(ShellCommands.Print, 40)
        {
        }
    }

    /// <summary>
    /// Switches the shell between full screen and its former size.
    /// </summary>
    public class FullScreenButton : ShellCommandButton
    {
        /// <summary>
        /// F11 runs the command wherever a binding for it is found, which the shell window
        /// provides; "Full screen" is the text the shell shows when the item gives no icon or
        /// header.
        /// </summary>
        public static readonly RoutedUICommand FullScreenCommand = new RoutedUICommand("Full screen", "FullScreen", typeof(FullScreenButton), new InputGestureCollection { new KeyGesture(Key.F11) });

        public FullScreenButton()
            : base(FullScreenCommand, 140)
        {
        }
    }

    /// <summary>
    /// A toolbar button whose menu lists the entries of an extension point.
    /// </summary>
    public abstract class MenuButton : ToolBarItem
    {
        /// <summary>
        /// The toolbar resource set in which the Tools, Views and Help headers are looked up.
        /// </summary>
        public const string ResourceKey = "http://zallanex-electric.com/workbench/localization/toolbar";

        private readonly IExtensionPoint<ToolBarMenuButtonItem> entries;
        private readonly ILocalizedData header;
        private readonly int order;

        protected MenuButton(IExtensionPoint<ToolBarMenuButtonItem> entries, ILocalizationProvider provider, string headerName, int order)
        {
            Requires.NotNull(entries, "entries");
            Requires.NotNull(provider, "provider");
            this.entries = entries;
            // The header is fetched once as localized data, not as a string, so the shell can bind
            // to it and the text follows a culture change.
            header = provider.GetLocalizedData(ResourceKey, headerName);
            this.order = order;
        }

        public override object Header
        {
            get { return header; }
        }

        public override int Order
        {
            get { return order; }
        }

        public override IEnumerable<ToolBarMenuButtonItem> Items
        {
            // The extension point itself is returned, not a copy, so each enumeration sees its
            // current entries; the shell's menu relies on this by reading it again at every
            // opening.
            get { return entries; }
        }
    }

    public class ToolsButton : MenuButton
    {
        public ToolsButton(IExtensionPoint<ToolBarMenuButtonItem> entries, ILocalizationProvider provider)
            : base(entries, provider, "Tools", 100)
        {
        }
    }

    public class ViewsMenuButton : MenuButton
    {
        public ViewsMenuButton(IExtensionPoint<ToolBarMenuButtonItem> entries, ILocalizationProvider provider)
            : base(entries, provider, "Views", 110)
        {
        }
    }

    public class HelpMenuButton : MenuButton
    {
        /// <summary>
        /// The contract under which the host registers the About entry, so the Help menu lists it.
        /// </summary>
        public const string ExtensionContract = "http://zallanex-electric.com/workbench/shell/help";

        public HelpMenuButton(IExtensionPoint<ToolBarMenuButtonItem> entries, ILocalizationProvider provider)
            : base(entries, provider, "Help", 150)
        {
        }
    }

    /// <summary>
    /// The Help menu's About entry: raises the shell's About command.
    /// </summary>
    public class AboutButtonMenuItem : ToolBarMenuButtonItem
    {
        public const string ResourceKey = "http://zallanex-electric.com/workbench/localization/AboutResources";

        private readonly ILocalizedData header;
        private readonly ILocalizedData toolTip;

        public AboutButtonMenuItem(ILocalizationProvider provider, IServiceLocator locator)
        {
            Requires.NotNull(provider, "provider");
            Requires.NotNull(locator, "locator");
            // Header and tooltip are looked up once under the About resource key, each as
            // localized data the shell binds.
            header = provider.GetLocalizedData(ResourceKey, "AboutMenuItemHeader");
            toolTip = provider.GetLocalizedData(ResourceKey, "AboutMenuItemTooltip");
        }

        public override ILocalizedData Header
        {
            get { return header; }
        }

        public override ILocalizedData ToolTip
        {
            get { return toolTip; }
        }

        public override ICommand Command
        {
            // The entry holds no handler of its own: the shell window's binding for About runs the
            // About manager.
            get { return ShellCommands.About; }
        }
    }
}
