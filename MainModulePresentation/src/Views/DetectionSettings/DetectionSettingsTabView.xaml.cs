/*
 * User control whose code only loads its XAML-declared layout when constructed.
 */
using System.Windows.Controls;

namespace MainModulePresentation.Views.DetectionSettings
{
    /// <summary>
    /// Interaction logic for DetectionSettingsTabView.xaml
    /// </summary>
    public partial class DetectionSettingsTabView : UserControl
    {
        public DetectionSettingsTabView()
        {
            // Builds the controls declared in the XAML; named elements stay null before this call.
            InitializeComponent();
        }
    }
}
