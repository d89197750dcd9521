using MainModulePresentation.Control;
using System.Windows;

namespace MainModulePresentation.Views.NoiseParameters
{
    /// <summary>
    /// Interaction logic for AdditionalIndicationTimeView.xaml
    /// </summary>
    public partial class AdditionalIndicationTimeView : SettingPanelViewItem
    {
        /// <summary>
        /// AdditionalIndicationTimeView constructor.
        /// </summary>
        public AdditionalIndicationTimeView()
        {
            // Builds the panel from AdditionalIndicationTimeView.xaml; members generated from that
            // markup are unset until this call returns.
            InitializeComponent();
        }
    }
}
