/*
 * Builds the workbench main window in code: one content host per region, laid out in a dock panel
 * around a toolbar, each host showing the first of its region's active views. The constructor
 * keeps the title in step with the project name and binds the About and full-screen commands.
 * Start fills the toolbar and shows the window; AddCommand and Dispose add and later remove the
 * modules' commands.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ALVATRO.ToolPattern.Client.About;
using ALVATRO.ToolPattern.Presentation.Commands;
using ALVATRO.ToolPattern.Presentation.Shell;
using ALVATRO.ToolPattern.Presentation.Shell.Extensibility;
using ALVATRO.ToolPattern.Presentation.ViewModels;
using ALVATRO.Workbench.Shell.ToolBars;
using CommonServiceLocator;
using Prism.Regions;

namespace ALVATRO.Workbench.Hosting
{
    /// <summary>
    /// The shell window: toolbar on top, the regions "Main" (centre), "Help" (right), "Bottom"
    /// (below the centre) and "StatusBar" (bottom edge). A region shows its active view model's
    /// view. The window is the IShell and the IViewPort of the workbench.
    /// </summary>
    public class ShellWindow : Window, IShell, IViewPort
    {
        public static readonly string[] RegionNames = { "Main", "Help", "Bottom", "StatusBar" };

        private readonly ToolBar toolBar = new ToolBar();
        private readonly List<CommandBinding> addedBindings = new List<CommandBinding>();
        private WindowState stateBeforeFullScreen;

        public ShellWindow(IRegionManager regionManager, ViewPortMetadata metadata, IServiceLocator locator)
        {
            var hosts = RegionNames.ToDictionary(n => n, n => new ContentControl());
            foreach (var host in hosts)
            {
                var region = new Region(host.Key);
                regionManager.Regions.Add(region);
                // Whenever the active views change, the host shows the first active one: a
                // ViewModel is replaced by its View, any other object is shown as it is, and no
                // active view empties the host.
                region.ActiveViews.CollectionChanged += (s, e) =>
                {
                    object active = region.ActiveViews.FirstOrDefault();
                    host.Value.Content = (active as ViewModel)?.View ?? active;
                };
            }

            // DockPanel places children in the order added: the toolbar takes the top, the status
            // bar the bottom edge, Help the right, Bottom the bottom of what remains, and Main,
            // added last, fills the rest.
            var panel = new DockPanel();
            DockPanel.SetDock(toolBar, Dock.Top);
            panel.Children.Add(toolBar);
            DockPanel.SetDock(hosts["StatusBar"], Dock.Bottom);
            panel.Children.Add(hosts["StatusBar"]);
            DockPanel.SetDock(hosts["Help"], Dock.Right);
            // A side panel's width: a web browser there would take all the width it is offered.
            hosts["Help"].Width = 300;
            panel.Children.Add(hosts["Help"]);
            DockPanel.SetDock(hosts["Bottom"], Dock.Bottom);
            panel.Children.Add(hosts["Bottom"]);
            panel.Children.Add(hosts["Main"]);
            Content = panel;

            string applicationName = ConfigurationManager.AppSettings["ApplicationName"];
            Title = applicationName;
            // Any change to the metadata recomputes the title; for example application X and
            // project P give "X - P", and an empty project name gives just X.
            metadata.PropertyChanged += (s, e) => Title = string.IsNullOrEmpty(metadata.ProjectName) ? applicationName : applicationName + " - " + metadata.ProjectName;

            CommandBindings.Add(new CommandBinding(ShellCommands.About, (s, e) => locator.GetInstance<IAboutManager>().Show()));
            CommandBindings.Add(new CommandBinding(FullScreenButton.FullScreenCommand, (s, e) => ToggleFullScreen()));
        }

        public event EventHandler Started;

        public Window Root
        {
            get { return this; }
        }

        /// <summary>
        /// Fills the toolbar with the registered items, by order, shows the window and raises
        /// Started.
        /// </summary>
        public void Start(IEnumerable<ToolBarItem> items)
        {
            foreach (ToolBarItem item in items.OrderBy(i => i.Order))
            {
                toolBar.Items.Add(CreateControl(item));
            }
            Show();
            Started?.Invoke(this, EventArgs.Empty);
        }

        public void AddCommand(AlvatroRoutedCommand command)
        {
            CommandBindings.Add(command.Binding);
            // Recording the bindings lets Dispose remove only what modules added, leaving the
            // window's own bindings in place.
            addedBindings.Add(command.Binding);
        }

        /// <summary>
        /// The commands added by the modules are unbound.
        /// </summary>
        public void Dispose()
        {
            addedBindings.ForEach(b => CommandBindings.Remove(b));
            addedBindings.Clear();
        }

        private void ToggleFullScreen()
        {
            // WindowStyle None marks full screen; leaving it restores the border and the state
            // saved on entering.
            if (WindowStyle == WindowStyle.None)
            {
                WindowStyle = WindowStyle.SingleBorderWindow;
                WindowState = stateBeforeFullScreen;
            }
            else
            {
                stateBeforeFullScreen = WindowState;
                WindowStyle = WindowStyle.None;
                // Passing through Normal maximizes again a window that was already maximized, now
                // borderless, since assigning the same state would change nothing.
                WindowState = WindowState.Normal;
                WindowState = WindowState.Maximized;
            }
        }

        private static object CreateControl(ToolBarItem item)
        {
            if (item is ToolBarSeparator)
            {
                return new Separator();
            }
            // Content falls back from icon to header to a RoutedUICommand's text; a plain ICommand
            // with neither icon nor header gives a button without content.
            object content = item.Icon ?? item.Header ?? (item.Command as RoutedUICommand)?.Text;
            var button = new Button { Command = item.Command };
            SetText(button, ContentProperty, content);
            SetText(button, ToolTipProperty, item.ToolTip);
            AutomationProperties.SetAutomationId(button, item.AutomationId);
            // Null Items means a plain button; any Items, even an empty sequence, makes a menu
            // button.
            if (item.Items == null)
            {
                return button;
            }
            // A menu button: its entries are read again each time it opens.
            var menu = new MenuItem();
            // With a command, the button carries the text and the menu shows only an arrow beside
            // it; without one, the menu itself shows the content.
            SetText(menu, HeaderedItemsControl.HeaderProperty, item.Command == null ? content : "▾");
            SetText(menu, ToolTipProperty, item.ToolTip);
            // A placeholder child, so the item opens a submenu before its first real fill.
            menu.Items.Add(new MenuItem());
            menu.SubmenuOpened += (s, e) =>
            {
                menu.Items.Clear();
                foreach (ToolBarMenuButtonItem entry in item.Items)
                {
                    var menuItem = new MenuItem { Command = entry.Command, Icon = entry.Icon };
                    SetText(menuItem, HeaderedItemsControl.HeaderProperty, entry.Header);
                    SetText(menuItem, ToolTipProperty, entry.ToolTip);
                    AutomationProperties.SetAutomationId(menuItem, entry.AutomationId);
                    menu.Items.Add(menuItem);
                }
                // Without a child WPF takes it for a plain item that never opens again.
                if (menu.Items.IsEmpty)
                {
                    menu.Items.Add(new MenuItem { IsEnabled = false });
                }
            };
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            if (item.Command != null)
            {
                panel.Children.Add(button);
            }
            // The menu item needs a Menu of its own to open inside the toolbar panel.
            panel.Children.Add(new Menu { Items = { menu } });
            return panel;
        }

        /// <summary>
        /// Localized data is bound, so the text follows the culture.
        /// </summary>
        private static void SetText(DependencyObject target, DependencyProperty property, object value)
        {
            if (value is ALVATRO.ToolPattern.Localization.ILocalizedData)
            {
                // The binding path is the localized object's Data property; any other non-null
                // value is set once and does not follow later changes.
                BindingOperations.SetBinding(target, property, new Binding("Data") { Source = value });
            }
            else if (value != null)
            {
                target.SetValue(property, value);
            }
        }
    }
}
