/*
 * Code-behind for a resource dictionary. When a menu listing AvalonDock documents opens, its
 * handler wires each entry to activate its document and show that document's icon.
 */
namespace JaldeMex.BrandIdentity.Themes
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using Xceed.Wpf.AvalonDock.Controls;
    using Xceed.Wpf.AvalonDock.Layout;

    using ALVATRO.ToolPattern.Presentation;

    public partial class ColorPaletteWellezo : ResourceDictionary
    {
        public ColorPaletteWellezo()
        {
            InitializeComponent();
        }

        void OnFilesMenuOpened(object sender, RoutedEventArgs e)
        {
            ItemsControl menuItem = sender as ItemsControl;
            if(menuItem != null)
            {
                // The work is deferred through the dispatcher so it runs after the opening
                // completes. Entries with no generated container are skipped.
                menuItem.Dispatcher.InvokeAsync(() =>
                {
                    foreach (LayoutContent document in menuItem.Items.OfType<LayoutContent>())
                    {
                        if (document.Root != null && document.Root.Manager != null)
                        {
                            // Documents not attached to a layout manager, or with no LayoutItem,
                            // are left unchanged.
                            LayoutItem item = document.Root.Manager.GetLayoutItemFromModel(document);
                            if (item != null)
                            {
                                MenuItem itemOpened = menuItem.ItemContainerGenerator.ContainerFromItem(document) as MenuItem;
                                if (itemOpened != null)
                                {
                                    itemOpened.Command = item.ActivateCommand;
                                    itemOpened.Icon = document.IconSource;
                                }
                            }
                        }
                    }
                });
            }
        }
    }
}
