/*
 * Code-behind for the CAN J1939 parameters tab; its constructor just builds the layout declared in
 * XAML.
 */
using System.Windows.Controls;

namespace MainModulePresentation.Views.CAN_J1939_Parameters
{
    /// <summary>
    /// Logique d'interaction pour CAN_J1939_ParametersTabView.xaml
    /// </summary>
    public partial class CAN_J1939_ParametersTabView : UserControl
    {
        public CAN_J1939_ParametersTabView()
        {
            InitializeComponent();
        }
    }
}
