using System.ComponentModel;
using ALVATRO.ToolPattern.Localization;


namespace ALVATRO.Modules.Settings.Extensibility
{
  /// <summary>Strategy for creating and managing Settings Categories.</summary>
  public interface ISettingsCategory : INotifyPropertyChanged
  {
    /// <summary>Some ILocalizedData-based short title for a category.</summary>
    ILocalizedData Title { get; }
    
    /// <summary>Some ILocalizedData-based category description.</summary>
    ILocalizedData Description { get; }
    
    /// <summary>The order for designating the sequence among all visible categories.</summary>
    int Order { get; }
    
    /// <summary>Tells whether save is allowed.</summary>
    bool HasChanges { get; }

    /// <summary>Validates settings, before they are saved.</summary>
    /// <param name="message">ILocalizedData-based error message for presenting validation error.</param>
    /// <returns>'True', when settings are valid.</returns>
    bool Validate(out string message);

    /// <summary>Apply changes to settings.</summary>
    void Apply();

    /// <summary>Revert changes to settings.</summary>
    void Reset();

    /// <summary>Take steps to perform at closing.</summary>
    void OnClosed();
  }
}
