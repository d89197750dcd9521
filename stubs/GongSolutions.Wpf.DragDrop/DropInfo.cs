// Stand-in for GongSolutions.Wpf.DragDrop's drop contracts: a drop handler (IDropTarget) is asked,
// while an item is dragged over its ItemsControl, what the drop would do (DragOver) and then to make
// the drop (Drop). IDropInfo tells it the dragged item, the item under the pointer and its index,
// and takes back the allowed effect and the adorner to show on the target item.
using System;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }

    public interface IDropInfo
    {
        /// <summary>The dragged item.</summary>
        object Data { get; }

        /// <summary>The item under the pointer, or null.</summary>
        object TargetItem { get; }

        /// <summary>The index the dragged item would take: that of the item under the pointer, or the item count.</summary>
        int InsertIndex { get; }

        DragDropEffects Effects { get; set; }

        /// <summary>The adorner type to draw on the target item (see DropTargetAdorners), or null for none.</summary>
        Type DropTargetAdorner { get; set; }
    }

    public static class DropTargetAdorners
    {
        public static Type Highlight
        {
            get { return typeof(DropTargetHighlightAdorner); }
        }
    }

    internal sealed class DropInfo : IDropInfo
    {
        public DropInfo(object data, object targetItem, int insertIndex)
        {
            Data = data;
            TargetItem = targetItem;
            InsertIndex = insertIndex;
        }

        public object Data { get; private set; }

        public object TargetItem { get; private set; }

        public int InsertIndex { get; private set; }

        public DragDropEffects Effects { get; set; }

        public Type DropTargetAdorner { get; set; }
    }
}
