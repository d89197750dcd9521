using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ALVATRO.ToolPattern.Localization;

namespace ALVATRO.ToolPattern.Presentation.Shell.Extensibility
{
    /// <summary>
    /// An entry of the shell's toolbar. The shell shows every ToolBarItem registered in the
    /// container, sorted by Order; an item with Items shows them as its drop-down menu.
    /// </summary>
    public abstract class ToolBarItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual ICommand Command
        {
            get { return null; }
        }

        public virtual object Header
        {
            get { return null; }
        }

        public virtual object ToolTip
        {
            get { return null; }
        }

        public virtual object Icon
        {
            get { return null; }
        }

        public virtual int Order
        {
            get { return 0; }
        }

        public virtual string AutomationId
        {
            get { return GetType().Name; }
        }

        public virtual IEnumerable<ToolBarMenuButtonItem> Items
        {
            get { return null; }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Fixed space between toolbar groups, placed by its order.
    /// </summary>
    public class ToolBarSeparator : ToolBarItem
    {
        private readonly int order;

        public ToolBarSeparator(int order)
        {
            this.order = order;
        }

        public override int Order
        {
            get { return order; }
        }
    }

    /// <summary>
    /// Toolbar button whose tooltip comes from the localization provider and whose icon is the
    /// application resource named by iconKey.
    /// </summary>
    public abstract class DefaultButton : ToolBarItem
    {
        private readonly ILocalizedData toolTip;
        private readonly string iconKey;
        private readonly int order;

        protected DefaultButton(ILocalizationProvider provider, string resourceKey, string toolTipKey, string iconKey, int order)
        {
            Requires.NotNull(provider, "provider");
            toolTip = provider.GetLocalizedData(resourceKey, toolTipKey);
            this.iconKey = iconKey;
            this.order = order;
        }

        public override object ToolTip
        {
            get { return toolTip; }
        }

        public override object Icon
        {
            get { return Application.Current?.TryFindResource(iconKey); }
        }

        public override int Order
        {
            get { return order; }
        }
    }

    /// <summary>
    /// A DefaultButton with a drop-down list beside it.
    /// </summary>
    public abstract class DefaultSplitButton : DefaultButton
    {
        private readonly ICommand command;

        protected DefaultSplitButton(ICommand command, ILocalizationProvider provider, string resourceKey, string toolTipKey, string shapeKey, int priority)
            : base(provider, resourceKey, toolTipKey, shapeKey, priority)
        {
            this.command = command;
        }

        public override ICommand Command
        {
            get { return command; }
        }

        public override IEnumerable<ToolBarMenuButtonItem> Items
        {
            get { return new ToolBarMenuButtonItem[0]; }
        }
    }

    /// <summary>
    /// An entry of a toolbar button's menu (Tools, Views, Help, undo list).
    /// </summary>
    public abstract class ToolBarMenuButtonItem
    {
        public virtual ILocalizedData Header
        {
            get { return null; }
        }

        public virtual ILocalizedData ToolTip
        {
            get { return null; }
        }

        public virtual object Icon
        {
            get { return null; }
        }

        public virtual ICommand Command
        {
            get { return null; }
        }

        public virtual string AutomationId
        {
            get { return GetType().Name; }
        }
    }

    /// <summary>
    /// The same menu entry with its texts given to the constructor.
    /// </summary>
    public abstract class ToolBarMenuButtonMenuItem : ToolBarMenuButtonItem
    {
        private readonly ILocalizedData header;
        private readonly ILocalizedData toolTip;

        protected ToolBarMenuButtonMenuItem()
        {
        }

        protected ToolBarMenuButtonMenuItem(ILocalizedData header, ILocalizedData toolTip)
        {
            this.header = header;
            this.toolTip = toolTip;
        }

        public override ILocalizedData Header
        {
            get { return header; }
        }

        public override ILocalizedData ToolTip
        {
            get { return toolTip; }
        }
    }
}
