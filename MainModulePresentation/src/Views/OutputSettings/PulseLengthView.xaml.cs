using MainModulePresentation.Control;
using System.Windows;

namespace MainModulePresentation.Views.OutputSettings
{
    /// <summary>
    /// Interaction logic for PulseLengthView.xaml
    /// </summary>
    public partial class PulseLengthView : SettingPanelViewItem
    {
        /// <summary>
        /// PulseLengthView constructor.
        /// </summary>
        public PulseLengthView()
        {
            // Loads the layout from PulseLengthView.xaml into this panel; the named controls
            // declared there exist only after this call.
            InitializeComponent();
        }
    }
}
