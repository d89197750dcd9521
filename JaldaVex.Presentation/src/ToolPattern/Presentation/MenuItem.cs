#region Namespaces

using ALVATRO.ToolPattern.ComponentModel;
using System.Windows.Input;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;
using JaldaVex.Business.Interfaces;
using ALVATRO.ToolPattern;

#endregion

namespace JaldaVex.ToolPattern.Presentation
{
  /// <summary>
  /// A menu item with text, help, a command and child items.
  /// </summary>
  public class MenuItem : PropertyChangedBase
  {
    private bool _enabled = true;

    private ICommand _function;

    /// <summary>
    /// command executed by the item
    /// </summary>
    public ICommand Function
    {
      get { return _function; }
      set
      {
        _function = value;
        OnPropertyChanged("Function");
      }
    }

    /// <summary>
    /// Help
    /// </summary>
    public string Help
    {
      // Help, Visible and Parent raise no PropertyChanged, so bindings do not see later changes to
      // them.
      get;
      set;
    }

    protected internal bool AlreadySet
    {
      get;
      set;
    }

    private string _text;

    /// <summary>
    /// Text
    /// </summary>
    public string Text
    {
      get { return _text; }
      set
      {
        _text = value;
        OnPropertyChanged("Text");
      }
    }

    /// <summary>
    /// Enabled
    /// </summary>
    public bool Enabled
    {
      get { return _enabled; }
      set
      {
        _enabled = value;
        OnPropertyChanged("Enabled");
      }
    }


    private ObservableCollection<MenuItem> menuItems;
    /// <summary>
    /// Menu Items
    /// </summary>
    public ObservableCollection<MenuItem> MenuItems
    {
      get { return menuItems; }
    }

    /// <summary>
    /// The Parent Menu - null == root
    /// </summary>
    public MenuItem Parent
    {
      get;
      set;
    }

    /// <summary>
    /// Visible
    /// </summary>
    public bool Visible
    {
      get;
      set;
    }

    /// <summary>
    /// C'Tor
    /// </summary>
    /// <param name="text">text</param>
    /// <param name="help">help</param>
    /// <param name="visible">visible</param>
    public MenuItem(string text, string help, bool visible)
    {
      AlreadySet = false;
      // Text falls back to help and Help falls back to Text, e.g. ("", "Open", true) gives both
      // "Open". With both empty, both stay null.
      Help = help;
      if (!string.IsNullOrEmpty(text))
        Text = text;
      else if (!string.IsNullOrEmpty(help))
        Text = help;
      if (string.IsNullOrEmpty(help))
        Help = Text;
      // Items start disabled even though the field initializer says true, so Enabled has to be set
      // explicitly.
      Enabled = false;
      this.Visible = visible;
      this.menuItems = new ObservableCollection<MenuItem>();
    }

    /// <summary>
    /// Depth-first, two spaces per level and one line per item; a root with one child gives "Root\n
    /// Child\n".
    /// </summary>
    private void Dump(System.Text.StringBuilder s, int level)
    {
      for (int i = 0; i < level; i++)
        s.Append("  ");
      s.Append(Text);
      s.Append("\n");
      foreach (MenuItem ch in MenuItems)
      {
        ch.Dump(s, level + 1);
      }
    }

    /// <summary>
    /// Dump the hierarchy
    /// </summary>
    /// <returns></returns>
    public string Dump()
    {
      var sb = new System.Text.StringBuilder();
      Dump(sb, 0);
      return sb.ToString();
    }

    /// <summary>
    /// AddItem
    /// </summary>
    /// <param name="item">the item</param>
    public void AddItem(MenuItem item)
    {
      // A null item is still added to MenuItems but gets no Parent.
      menuItems.Add(item);
      if (item != null)
        item.Parent = this;
    }
  }


}
