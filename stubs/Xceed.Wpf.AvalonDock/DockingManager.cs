// Stand-in for AvalonDock's DockingManager and layout model, as the program's theme code uses them:
// a DockingManager shows the content of the active document of its layout root; each layout content
// (a document with its content and icon) knows its root, and the manager gives for each of its
// contents a LayoutItem whose ActivateCommand makes that document the active one.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : ContentControl
    {
        private readonly Dictionary<LayoutContent, LayoutItem> items = new Dictionary<LayoutContent, LayoutItem>();
        private LayoutRoot layout;

        public LayoutRoot Layout
        {
            get { return layout; }
            set
            {
                if (layout != null)
                {
                    layout.Manager = null;
                }
                layout = value;
                items.Clear();
                if (layout != null)
                {
                    layout.Manager = this;
                }
            }
        }

        /// <summary>The layout item of a content of this manager's layout; null for any other content.</summary>
        public LayoutItem GetLayoutItemFromModel(LayoutContent content)
        {
            if (layout == null || content == null || content.Root != layout)
            {
                return null;
            }
            LayoutItem item;
            if (!items.TryGetValue(content, out item))
            {
                item = new LayoutItem(content, new ActivateCommand(() => Activate(content)));
                items.Add(content, item);
            }
            return item;
        }

        private void Activate(LayoutContent content)
        {
            foreach (LayoutContent each in layout.Children)
            {
                each.IsActive = each == content;
            }
            Content = content.Content;
        }

        private sealed class ActivateCommand : ICommand
        {
            private readonly Action execute;

            public ActivateCommand(Action execute)
            {
                this.execute = execute;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                execute();
            }
        }
    }
}

namespace Xceed.Wpf.AvalonDock.Layout
{
    public class LayoutRoot
    {
        public LayoutRoot()
        {
            Children = new ObservableCollection<LayoutContent>();
            Children.CollectionChanged += (s, e) =>
            {
                foreach (LayoutContent content in e.OldItems ?? new LayoutContent[0])
                {
                    content.Root = null;
                }
                foreach (LayoutContent content in e.NewItems ?? new LayoutContent[0])
                {
                    content.Root = this;
                }
            };
        }

        public DockingManager Manager { get; internal set; }

        public ObservableCollection<LayoutContent> Children { get; private set; }
    }

    public class LayoutContent
    {
        public object Content { get; set; }

        public ImageSource IconSource { get; set; }

        public bool IsActive { get; internal set; }

        /// <summary>The layout root holding this content, or null while it is in none.</summary>
        public LayoutRoot Root { get; internal set; }
    }
}

namespace Xceed.Wpf.AvalonDock.Controls
{
    public class LayoutItem
    {
        internal LayoutItem(LayoutContent model, ICommand activateCommand)
        {
            Model = model;
            ActivateCommand = activateCommand;
        }

        public LayoutContent Model { get; private set; }

        public ICommand ActivateCommand { get; private set; }
    }
}
