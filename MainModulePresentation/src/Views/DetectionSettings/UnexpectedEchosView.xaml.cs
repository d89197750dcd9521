/*
 * Code-behind for the unexpected-echos settings panel, a SettingPanelViewItem whose constructor
 * only loads its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace MainModulePresentation.Views.DetectionSettings
{
    /// <summary>
    /// Interaction logic for UnexpectedEchosView.xaml
    /// </summary>
    public partial class UnexpectedEchosView : Control.SettingPanelViewItem
    {
        public UnexpectedEchosView()
        {
            InitializeComponent();
        }
    }
}
