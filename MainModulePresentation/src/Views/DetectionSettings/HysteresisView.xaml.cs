/*
 * Code-behind for the hysteresis settings panel, a SettingPanelViewItem whose constructor only
 * loads its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace MainModulePresentation.Views.DetectionSettings
{
    /// <summary>
    /// Interaction logic for HysteresisView.xaml
    /// </summary>

    public partial class HysteresisView : Control.SettingPanelViewItem
    {
        public HysteresisView()
        {
            InitializeComponent();
        }

        
    }
}
