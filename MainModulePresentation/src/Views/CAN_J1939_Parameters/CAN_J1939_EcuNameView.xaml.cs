/*
 * Code-behind for a settings panel item whose constructor only loads its XAML-defined content
 * through InitializeComponent.
 */
namespace MainModulePresentation.Views.CAN_J1939_Parameters
{
    using MainModulePresentation.Control;

    /// <summary>
    /// Interaction logic for J1939_EcuNameView.xaml
    /// </summary>
    public partial class J1939_EcuNameView : SettingPanelViewItem
    {
        public J1939_EcuNameView()
        {
            InitializeComponent();
        }
    }
}
