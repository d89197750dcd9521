// Stand-in for GongSolutions.Wpf.DragDrop's DragDrop attached properties. On an ItemsControl,
// IsDragSource lets the user drag one of its items (press, then move past the system drag distance);
// IsDropTarget lets items be dropped on it, and DropHandler (an IDropTarget) decides what a drop
// does. While dragging over a target item, the adorner the handler chose is drawn on it.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        private const string DataFormat = "GongSolutions.Wpf.DragDrop";
        private static Point dragStart;
        private static object dragItem;
        private static Adorner shownAdorner;

        public static void SetIsDragSource(UIElement target, bool value)
        {
            target.SetValue(IsDragSourceProperty, value);
        }

        public static void SetIsDropTarget(UIElement target, bool value)
        {
            target.SetValue(IsDropTargetProperty, value);
        }

        public static void SetDropHandler(UIElement target, IDropTarget value)
        {
            target.SetValue(DropHandlerProperty, value);
        }

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.PreviewMouseLeftButtonDown -= OnSourceMouseDown;
            element.PreviewMouseMove -= OnSourceMouseMove;
            if ((bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnSourceMouseDown;
                element.PreviewMouseMove += OnSourceMouseMove;
            }
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = (UIElement)d;
            element.AllowDrop = (bool)e.NewValue;
            element.PreviewDragOver -= OnTargetDragOver;
            element.PreviewDragLeave -= OnTargetDragLeave;
            element.PreviewDrop -= OnTargetDrop;
            if ((bool)e.NewValue)
            {
                element.PreviewDragOver += OnTargetDragOver;
                element.PreviewDragLeave += OnTargetDragLeave;
                element.PreviewDrop += OnTargetDrop;
            }
        }

        private static void OnSourceMouseDown(object sender, MouseButtonEventArgs e)
        {
            // This stub works only on an ItemsControl, and any other drag source fails this cast;
            // GongSolutions also accepts other UIElements as drag sources, taking the dragged data
            // from the element's DataContext.
            ItemsControl itemsControl = (ItemsControl)sender;
            dragStart = e.GetPosition(itemsControl);
            // A press in a text box or on a scroll bar edits or scrolls; it does not start a drag.
            bool editing = false;
            for (DependencyObject element = e.OriginalSource as DependencyObject; element is Visual && element != itemsControl && !editing; element = VisualTreeHelper.GetParent(element))
            {
                editing = element is TextBoxBase || element is ScrollBar;
            }
            dragItem = editing ? null : ItemAt(itemsControl, e.OriginalSource as DependencyObject, out _);
        }

        private static void OnSourceMouseMove(object sender, MouseEventArgs e)
        {
            ItemsControl itemsControl = (ItemsControl)sender;
            if (dragItem == null || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Vector moved = e.GetPosition(itemsControl) - dragStart;
            if (Math.Abs(moved.X) >= SystemParameters.MinimumHorizontalDragDistance || Math.Abs(moved.Y) >= SystemParameters.MinimumVerticalDragDistance)
            {
                object item = dragItem;
                dragItem = null;
                System.Windows.DragDrop.DoDragDrop(itemsControl, new DataObject(DataFormat, item), DragDropEffects.Move | DragDropEffects.Copy);
            }
        }

        private static void OnTargetDragOver(object sender, DragEventArgs e)
        {
            ItemsControl itemsControl = (ItemsControl)sender;
            DropInfo dropInfo = CreateDropInfo(itemsControl, e);
            IDropTarget handler = (IDropTarget)itemsControl.GetValue(DropHandlerProperty);
            // With no DropHandler set, this stub shows no drop effect and lets nothing drop;
            // GongSolutions instead falls back to its default drop handler, which moves or copies
            // items between the source and target ItemsSource collections.
            if (dropInfo == null || handler == null)
            {
                return;
            }
            handler.DragOver(dropInfo);
            e.Effects = dropInfo.Effects;
            ShowAdorner(dropInfo.DropTargetAdorner, dropInfo.TargetItem == null ? null : itemsControl.ItemContainerGenerator.ContainerFromItem(dropInfo.TargetItem) as UIElement);
            e.Handled = true;
        }

        private static void OnTargetDragLeave(object sender, DragEventArgs e)
        {
            ShowAdorner(null, null);
        }

        private static void OnTargetDrop(object sender, DragEventArgs e)
        {
            ShowAdorner(null, null);
            ItemsControl itemsControl = (ItemsControl)sender;
            DropInfo dropInfo = CreateDropInfo(itemsControl, e);
            IDropTarget handler = (IDropTarget)itemsControl.GetValue(DropHandlerProperty);
            if (dropInfo != null && handler != null)
            {
                handler.Drop(dropInfo);
                e.Handled = true;
            }
        }

        private static DropInfo CreateDropInfo(ItemsControl itemsControl, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormat))
            {
                return null;
            }
            int index;
            object target = ItemAt(itemsControl, e.OriginalSource as DependencyObject, out index);
            // InsertIndex here is simply the index of the item under the pointer; GongSolutions
            // adds one when the pointer is over the item's latter half, so a drop can land after
            // the target item.
            return new DropInfo(e.Data.GetData(DataFormat), target, target == null ? itemsControl.Items.Count : index);
        }

        /// <summary>The item whose container holds the element, with its index; null when the element is in no item.</summary>
        private static object ItemAt(ItemsControl itemsControl, DependencyObject element, out int index)
        {
            index = -1;
            DependencyObject container = element == null ? null : ItemsControl.ContainerFromElement(itemsControl, element);
            if (container == null)
            {
                return null;
            }
            index = itemsControl.ItemContainerGenerator.IndexFromContainer(container);
            return index < 0 ? null : itemsControl.Items[index];
        }

        private static void ShowAdorner(Type adornerType, UIElement target)
        {
            if (shownAdorner != null && (target == null || shownAdorner.AdornedElement != target || shownAdorner.GetType() != adornerType))
            {
                AdornerLayer.GetAdornerLayer(shownAdorner.AdornedElement)?.Remove(shownAdorner);
                shownAdorner = null;
            }
            AdornerLayer layer = target == null || adornerType == null ? null : AdornerLayer.GetAdornerLayer(target);
            if (shownAdorner == null && layer != null)
            {
                shownAdorner = (Adorner)Activator.CreateInstance(adornerType, target);
                layer.Add(shownAdorner);
            }
        }
    }

    /// <summary>Draws a highlight frame over the item a drop would land on.</summary>
    internal sealed class DropTargetHighlightAdorner : Adorner
    {
        public DropTargetHighlightAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect bounds = new Rect(AdornedElement.RenderSize);
            drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(0x30, 0x33, 0x99, 0xFF)), new Pen(SystemColors.HighlightBrush, 2), bounds);
        }
    }
}
