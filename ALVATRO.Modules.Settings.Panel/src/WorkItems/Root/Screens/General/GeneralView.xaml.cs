using System.Windows;

namespace ALVATRO.Modules.Settings.Panel.WorkItems.Root.Screens.General
{
  public partial class GeneralView : ResourceDictionary
  {
    public GeneralView()
    {
      InitializeComponent();
    }
  }
}
