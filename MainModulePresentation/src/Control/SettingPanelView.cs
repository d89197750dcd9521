/*
 * A ListView that lays out SettingPanelViewItem children in a horizontal WrapPanel, lets the user
 * reorder them by drag and drop, and keeps each item's Order, keyed by its OrderId, through
 * UserSettingService under the view's Name. EndInit applies the saved orders and sorts. Drop
 * renumbers, re-sorts and saves. Unloaded and LostFocus save too. Saves are queued through
 * UIDispatcher and serialized by saveLock. Every item must be a SettingPanelViewItem, because the
 * Cast calls throw on anything else.
 */
namespace MainModulePresentation.Control
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using CommonServiceLocator;
    using GongSolutions.Wpf.DragDrop;
    using DragDrop = GongSolutions.Wpf.DragDrop.DragDrop;
    using JaldeMex.XXSoftware.BusinessLogic;
    using ALVATRO.ToolPattern.Presentation;

    public class SettingPanelView : ListView, IDropTarget
    {
        public bool IsDesignTime
        {
            // Design mode is checked on a fresh DependencyObject, not on this control.
            get { return DesignerProperties.GetIsInDesignMode(new DependencyObject()); }
        }

        /// <summary>
        /// Makes queued save callbacks write one at a time.
        /// </summary>
        private object saveLock = new object();

        public SettingPanelView() 
        {
            DragDrop.SetIsDragSource(this, true);
            DragDrop.SetIsDropTarget(this, true);
            DragDrop.SetDropHandler(this, this);

            FrameworkElementFactory itemsPanelFactory = new FrameworkElementFactory(typeof(WrapPanel));
            itemsPanelFactory.SetValue(WrapPanel.OrientationProperty, Orientation.Horizontal);
            ItemsPanelTemplate isPT = new ItemsPanelTemplate();
            isPT.VisualTree = itemsPanelFactory;
            SetValue(ItemsPanelProperty, isPT);

            Unloaded += (sender, args) =>
            {
                SaveItemsOrder();
            };

            // LostFocus is a bubbling routed event, so this also saves when any child element
            // loses focus.
            LostFocus += (sender, args) =>
            {
                SaveItemsOrder();
            };
        }

        /// <summary>
        /// Each container gets the "ListViewItemStyleNoHighlighting" resource as its Style, or null
        /// if that resource is not found, before the base decides about ItemContainerStyle.
        /// </summary>
        protected override bool ShouldApplyItemContainerStyle(DependencyObject container, object item)
        {
            (container as ListViewItem).Style = TryFindResource("ListViewItemStyleNoHighlighting") as Style;
            return base.ShouldApplyItemContainerStyle(container, item);
        }

        /// <summary>
        /// Runs after the items declared in XAML are added, so loading and sorting see them.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            LoadItemsOrder();
            SortItems();
        }

        void LoadItemsOrder()
        {
            if (!IsDesignTime)
            {
                UserSettingService service = ServiceLocator.Current.GetService(typeof(UserSettingService)) as UserSettingService;
                Dictionary<string, int> source = service.LoadFromJsonFile<Dictionary<string, int>>(this.Name);
                // A null or empty dictionary leaves every Order unchanged, and items whose OrderId
                // is missing from it keep their current Order.
                if (source != null && source.Any<KeyValuePair<string, int>>())
                {
                    foreach (SettingPanelViewItem item in this.Items.SourceCollection.Cast<SettingPanelViewItem>())
                    {
                        if (source.TryGetValue(item.OrderId, out int order))
                        {
                            item.Order = order;
                        }
                    }
                }
            }
        }

        void SaveItemsOrder()
        {
            if (!IsDesignTime)
            {
                // The dictionary is a snapshot taken before the save is queued. A duplicate
                // OrderId makes ToDictionary throw here, outside the try.
                Dictionary<string, int> data = (from x in this.Items.SourceCollection.Cast<SettingPanelViewItem>() select new { ViewItemId = x.OrderId, Order = x.Order }).ToDictionary(x => x.ViewItemId, x => x.Order);
                string viewName = this.Name;

                // Runs the file write later at Normal priority, and any error from the service is
                // swallowed.
                UIDispatcher.Current.InvokeAsync(() =>
                {
                    lock (this.saveLock) // avoid collisions with previous requests
                    {
                        try
                        {
                            UserSettingService service = ServiceLocator.Current.GetService(typeof(UserSettingService)) as UserSettingService;
                            service.SaveAsJsonFile(viewName, data);
                        }
                        catch { }
                    }
                }, System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        protected void SortItems()
        {
            if (Items != null && Items.SourceCollection != null)
            {
                // OrderBy is stable, so equal Order values keep collection order. Example: orders
                // 5, 2, 2, 9 become 0, 1, 2, 3 for the first 2, the second 2, then 5 and 9.
                List<SettingPanelViewItem> updateOrder = Items.SourceCollection.Cast<SettingPanelViewItem>().OrderBy(x => x.Order).ToList();

                int count = 0;
                updateOrder.ForEach(x => x.Order = count++);

                // Clearing and adding through Items works only when ItemsSource is not set.
                Items.Clear();
                updateOrder.OrderBy(x => x.Order).ToList().ForEach(x => Items.Add(x));
            }
        }

        void IDropTarget.DragOver(IDropInfo dropInfo)
        {
            // Every drag over the list is shown as a highlighted move.
            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
            dropInfo.Effects = DragDropEffects.Move;
        }

        void IDropTarget.Drop(IDropInfo dropInfo)
        {
            // Only a SettingPanelViewItem dropped onto another SettingPanelViewItem is handled.
            if (dropInfo.Data is SettingPanelViewItem dragItem && dropInfo.TargetItem is SettingPanelViewItem dropItem)
            {
                // After SortItems each Order equals the item's position, so this finds the item at
                // the insertion slot.
                SettingPanelViewItem subItem = Items.Cast<SettingPanelViewItem>().FirstOrDefault(x => x.Order == dropInfo.InsertIndex);

                // Nothing changes when no item holds that Order or when the item is dropped onto
                // its own slot.
                if (subItem != null && subItem != dragItem)
                {
                    subItem.Order += 1;
                    dragItem.Order = dropInfo.InsertIndex;

                    int count = dropInfo.InsertIndex + 1;
                    // Example: A0 B1 C2 D3, drag D to index 1. B becomes 2 and D becomes 1, then B
                    // and C (both Order greater than 1) are renumbered 2 and 3 in list order,
                    // giving A0 D1 B2 C3.
                    Items.Cast<SettingPanelViewItem>().Where(x => x.Order > dropInfo.InsertIndex).ToList().ForEach(x => x.Order = count++);

                    SortItems();
                    SaveItemsOrder();
                }
            }
        }
    }    
}
