using System.ComponentModel;
using ALVATRO.ToolPattern.Localization;


namespace ALVATRO.Modules.Settings.Extensibility
{
  /// <summary>Characteristical properties for invoking a Settings dialog.</summary>
  public interface ISettingsOptions : INotifyPropertyChanged
  {
    /// <summary>Represents the title of the setting's settings dialog.</summary>
    ILocalizedData Title { get; }

    /// <summary>Represents the caption of the setting's settings dialog.</summary>
    ILocalizedData Caption { get; }

    /// <summary>Tells if common reset button should appear.</summary>
    bool? ShowReset { get; }

    /// <summary>Defines, if common access button should be added to application's toolbar.</summary>
    bool? ShowInToolbar { get; }
  }
}
