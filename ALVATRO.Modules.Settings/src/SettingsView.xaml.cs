using System.Windows;

namespace ALVATRO.Modules.Settings.WorkItems.Root.Screens.Settings
{
  public partial class SettingsView : Window
  {
    public SettingsView()
    {
      InitializeComponent();
    }
  }
}
