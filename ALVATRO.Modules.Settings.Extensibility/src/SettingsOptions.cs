using System;
using ALVATRO.ToolPattern.ComponentModel;
using ALVATRO.ToolPattern.Localization;


namespace ALVATRO.Modules.Settings.Extensibility
{
  /// <summary>Default implementation of interface <see cref="ISettingsOptions"/>.</summary>
  public class SettingsOptions : PropertyChangedBase, ISettingsOptions
  {
    /// <summary>Providing property <see cref="Title"/>'s value.</summary>
    private ILocalizedData title;

    /// <summary>Providing property <see cref="Caption"/>'s value.</summary>
    private ILocalizedData caption;

    /// <summary>Providing property <see cref="ShowReset"/>'s value.</summary>
    private Boolean? showReset;

    /// <summary>Providing property <see cref="ShowInToolbar"/>'s value.</summary>
    private Boolean? showInToolbar;

    /// <summary>See <see cref="ISettingsOptions.Title"/>.</summary>
    public ILocalizedData Title 
    { 
      get
      { 
        return title; 
      }

      set
      {
        // Null is accepted and stored as is; no check is made here.
        title = value;
        // Raised on every assignment, even when the new value equals the old one, so listeners may
        // see repeated notifications.
        OnPropertyChanged("Title");
      }
    }

    /// <summary>See <see cref="ISettingsOptions.Caption"/>.</summary>
    public ILocalizedData Caption 
    { 
      get
      { 
        return caption; 
      }

      set
      {
        caption = value;
        // The string must match the property name exactly, or bound listeners will not refresh.
        OnPropertyChanged("Caption");
      }
    }

    /// <summary>See <see cref="ISettingsOptions.ShowReset"/>.</summary>
    public Boolean? ShowReset 
    { 
      get
      { 
        return showReset; 
      }

      set
      {
        // Null means the value is left unset, which is distinct from an explicit false.
        showReset = value;
        OnPropertyChanged("ShowReset");
      }
    }

    /// <summary>See <see cref="ISettingsOptions.ShowInToolbar"/>.</summary>
    public Boolean? ShowInToolbar 
    { 
      get
      { 
        return showInToolbar; 
      }

      set
      {
        showInToolbar = value;
        OnPropertyChanged("ShowInToolbar");
      }
    }
  }
}
