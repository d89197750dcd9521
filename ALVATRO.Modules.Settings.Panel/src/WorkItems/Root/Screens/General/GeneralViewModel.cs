/*
 * Provides the General settings category, where the user picks a culture from the localization
 * provider's supported cultures and a distance unit from one item per UserDistanceUnit value. The
 * current choices are read from the localization provider and the parameters service when the
 * shell starts, when either parameter changes and when the panel closes. Apply writes the choices
 * back, and the setters raise HasChanges only when the selection really changes. Only one instance
 * may be built, which a static field enforces.
 */
namespace ALVATRO.Modules.Settings.Panel.WorkItems.Root.Screens.General
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Globalization;
  using System.Linq;

  using JaldeMex.XXSoftware.BusinessModel.Entity;

  using ALVATRO.Modules.Settings.Extensibility;
  using ALVATRO.ToolPattern;
  using ALVATRO.ToolPattern.Controllers;
  using ALVATRO.ToolPattern.Localization;
  using ALVATRO.ToolPattern.Parameters;
  using ALVATRO.ToolPattern.Presentation.Shell;
  using ALVATRO.ToolPattern.Presentation.ViewModels;

  public class GeneralViewModel : ViewModel, ISettingsCategory
  {
    /// <summary>
    /// Resource set used for the title, the description and the distance unit labels in
    /// DistanceUnitItem.
    /// </summary>
    public const string ResourceKey = "http://jaldemex.com/2017/modules/settings/sample/resources";
    private const string CurrentCultureParameter = "http://jaldemex.com/parameters/workbench/shell/currentculture";
    private const string DistanceUnitParameterName = "http://jaldemex.com/parameters/workbench/XXConfiguration/DistanceUnit";
    private const string DefaultScope = "Default";
    private readonly ILocalizationProvider localizationProvider;
    private readonly IParametersService parametersService;
    private bool hasChanges;
    private CultureInfo theCulture;

    public ILocalizedData Title
    {
      get
      {
        return this.title;
      }
    }

    public ILocalizedData Description
    {
      get
      {
        return this.description;
      }
    }

    public int Order
    {
      get
      {
        return 0;
      }
    }

    public bool HasChanges
    {
      get
      {
        return this.hasChanges;
      }

      private set
      {
        this.hasChanges = value;
        this.OnPropertyChanged();
      }
    }

    public ObservableCollection<CultureInfo> ListCulture
    {
      get
      {
        return this.listCulture;
      }
    }

    public CultureInfo TheCulture
    {
      get
      {
        return this.theCulture;
      }

      set
      {
        // CultureInfo has no == overload, so this compares references: setting the same object
        // again changes nothing, while an equal culture held in a different instance still counts
        // as a change.
        if (value != this.theCulture)
        {
          this.theCulture = value;
          this.OnPropertyChanged();
          this.HasChanges = true;
        }
      }
    }
    /// <summary>
    /// Set by the first constructor call; any later construction throws, even if the first instance
    /// is no longer used.
    /// </summary>
    private static GeneralViewModel singleInstance;
    private DistanceUnitItem distanceUnit;

    public DistanceUnitItem DistanceUnit
    {
      get
      {
        return this.distanceUnit;
      }

      set
      {
        // This is also a reference comparison, so selections must come from ListDistanceUnit; an
        // equal item built elsewhere would still mark a change.
        if (value != this.distanceUnit)
        {
          this.distanceUnit = value;
          this.OnPropertyChanged();
          this.HasChanges = true;
        }
      }
    }

    public IEnumerable<DistanceUnitItem> ListDistanceUnit { get; set; }

    readonly ObservableCollection<CultureInfo> listCulture = new ObservableCollection<CultureInfo>();


    readonly ILocalizedData title;
    readonly ILocalizedData description;
    public GeneralViewModel(ILocalizationProvider localizationProvider, IParametersService parametersService, IController controller,
        IShell shell)
        : base(controller)
    {
      if (singleInstance != null)
      {
        throw new Exception("General settings must be singleton");
      }
      singleInstance = this;
      Requires.NotNull(localizationProvider, nameof(localizationProvider));
      Requires.NotNull(parametersService, nameof(parametersService));
      this.localizationProvider = localizationProvider;
      this.parametersService = parametersService;
      this.title = localizationProvider.GetLocalizedData(GeneralViewModel.ResourceKey, "Title");
      this.description = localizationProvider.GetLocalizedData(GeneralViewModel.ResourceKey, "Description");
      foreach (var culture in localizationProvider.SupportedCultures)
        ListCulture.Add(culture);
      // The items are made once, so lookups by Value return the item the selection holds.
      ListDistanceUnit = Enum.GetValues(typeof(UserDistanceUnit)).Cast<int>().ToList().Select((x => new DistanceUnitItem(Controller, localizationProvider, (UserDistanceUnit)x))).ToList();

      Initialize();
      // The stored values are read only once the shell starts, not in the constructor.
      shell.Started += ((sender, e) =>
      {
        try
        {
          TheCulture = localizationProvider.Culture;
          // Single throws when the stored integer matches no unit. The catch below then stops the
          // handler before HasChanges is cleared, and the culture may already have been set.
          DistanceUnit = ListDistanceUnit.Single(x => (int)x.Value == parametersService.GetValue<int>(DistanceUnitParameterName));
          // Reading the stored values is no change to apply.
          HasChanges = false;
        }
        catch (Exception ex)
        {
          var t = ex.Message;
        }
      });
      // Keeps the editor in step with changes made elsewhere. Unlike the shell start and OnClosed,
      // this leaves HasChanges set whenever the value differs.
      parametersService.ParameterValueChanged += ((sender, e) =>
      {
        // On a culture parameter change, the value is re-read from the provider's Culture rather
        // than from the parameter itself.
        if (e.ParameterName == CurrentCultureParameter)
          TheCulture = localizationProvider.Culture;
        if (e.ParameterName == DistanceUnitParameterName)
          DistanceUnit = ListDistanceUnit.Single(x => (int)x.Value == parametersService.GetValue<int>(DistanceUnitParameterName));
      });
    }

    public bool Validate(out string message)
    {
      // There is nothing to check, so every state passes with no message.
      message = null;
      return true;
    }

    public void Reset()
    {
      // Nothing to do
    }

    /// <summary>
    /// The provider's culture is switched first. The culture is stored as its Name (for example
    /// "fr-FR") and the unit as its integer enum value.
    /// </summary>
    public void Apply()
    {
      this.localizationProvider.Culture = this.TheCulture;
      this.parametersService.SetValue(CurrentCultureParameter, this.TheCulture.Name);
      this.parametersService.SetValue(DistanceUnitParameterName, (int)this.DistanceUnit.Value);
      this.HasChanges = false;
    }

    /// <summary>
    /// Any unsaved selection is dropped by reloading the current culture and the stored unit.
    /// HasChanges is cleared last, because those setters may just have set it.
    /// </summary>
    public void OnClosed()
    {
      TheCulture = this.localizationProvider.Culture;
      DistanceUnit = ListDistanceUnit.Single(x => (int)x.Value == parametersService.GetValue<int>(DistanceUnitParameterName));
      HasChanges = false;
    }
  }
}
