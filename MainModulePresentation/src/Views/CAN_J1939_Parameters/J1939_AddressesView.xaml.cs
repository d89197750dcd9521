/*
 * Code-behind for the J1939 addresses settings panel, whose constructor only builds the
 * XAML-defined content through InitializeComponent.
 */
using MainModulePresentation.Control;

namespace MainModulePresentation.Views.CAN_J1939_Parameters
{
    /// <summary>
    /// Interaction logic for J1939_AddressesView.xaml
    /// </summary>
    public partial class J1939_AddressesView : SettingPanelViewItem
    {
        public J1939_AddressesView()
        {
            InitializeComponent();
        }
    }
}
