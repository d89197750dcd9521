using MainModulePresentation.Control;
using System.Windows;

namespace MainModulePresentation.Views.NoiseParameters
{
    /// <summary>
    /// Interaction logic for NoiseDetectionThresholdView.xaml
    /// </summary>
    public partial class NoiseDetectionThresholdView : SettingPanelViewItem
    {
        /// <summary>
        /// NoiseDetectionThresholdView constructor.
        /// </summary>
        public NoiseDetectionThresholdView()
        {
            // Builds the panel from NoiseDetectionThresholdView.xaml; members generated from that
            // markup are unset until this call returns.
            InitializeComponent();
        }
    }
}
