/*
 * Code-behind for the teach-method settings tab; its constructor only loads the XAML-defined
 * layout through InitializeComponent and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;
using MainModulePresentation.ViewModel;

namespace MainModulePresentation.Views.TeachMethodSettings
{
    /// <summary>
    /// Interaction logic for TeachMethodSettingsTabView.xaml
    /// </summary>
    public partial class TeachMethodSettingsTabView : UserControl
    {
        public TeachMethodSettingsTabView()
        {
            InitializeComponent();
        }
    }
}
