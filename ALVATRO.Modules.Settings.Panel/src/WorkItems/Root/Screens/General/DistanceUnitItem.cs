/*
 * Wraps one UserDistanceUnit value as a bindable list item. Its Label is the localized text found
 * under "UserDistanceUnit_" plus the enum member's name, and it is looked up again each time the
 * provider's culture changes. Items compare, equal and hash by Value alone, so two items built for
 * the same unit count as equal and sort by the enum's underlying order.
 */
using System;
using JaldeMex.XXSoftware.BusinessModel.Entity;
using ALVATRO.ToolPattern.Controllers;
using ALVATRO.ToolPattern.Localization;
using ALVATRO.ToolPattern.Presentation.ViewModels;

namespace ALVATRO.Modules.Settings.Panel.WorkItems.Root.Screens.General
{
  public class DistanceUnitItem : ViewModel, IComparable<DistanceUnitItem>
  {
    private string label;

    public DistanceUnitItem(IController controller, ILocalizationProvider localizationProvider, UserDistanceUnit value) : 
      base(controller)
    {
      if (localizationProvider == null)
      {
        throw new ArgumentNullException(nameof (localizationProvider));
      }
      LocalizationProvider = localizationProvider;
      Value = value;
      SetLabelFromValue();
      // The handler captures this item, so the provider holds a reference to it for as long as the
      // handler stays attached.
      LocalizationProvider.CultureChanged += delegate
        {
          SetLabelFromValue();
        };
    }

    private void SetLabelFromValue()
    {
      // A member named X is looked up as "UserDistanceUnit_X" in GeneralViewModel's resource set;
      // the result's Data is shown through ToString.
      Label = LocalizationProvider.GetLocalizedData(GeneralViewModel.ResourceKey, "UserDistanceUnit_" +  Value.ToString()).Data.ToString();
    }

    public ILocalizationProvider LocalizationProvider { get; }
    
    public string Label
    {
      get
      {
        return label;
      }
      set
      {
        label = value;
        OnPropertyChanged(nameof (Label));
      }
    }

    public UserDistanceUnit Value { get; }

    /// <summary>
    /// Any item sorts after null: comparing with null returns 1 instead of throwing.
    /// </summary>
    public int CompareTo(DistanceUnitItem other)
    {
      int num = 1;
      if (other != null)
      {
        num = Value.CompareTo(other.Value);
      }
      return num;
    }

    public override bool Equals(object obj)
    {
      DistanceUnitItem distanceUnitItem = obj as DistanceUnitItem;
      if (distanceUnitItem == null)
      {
        // For null or any object that is not a DistanceUnitItem, the base class comparison
        // decides.
        return base.Equals(obj);
      }
      return this.CompareTo(distanceUnitItem) == 0;
    }

    public override int GetHashCode()
    {
      // Hashing on Value alone matches Equals, which compares only Value.
      return Value.GetHashCode();
    }
  }
}
