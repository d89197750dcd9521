/*
 * Loads this view's XAML layout when constructed, using the SettingPanelViewItem base type from
 * MainModulePresentation.Control.
 */
using MainModulePresentation.Control;

namespace MainModulePresentation.Views.AdvancedParameters
{
    public partial class BurstCountView : SettingPanelViewItem
    {
        public BurstCountView()
        {
            InitializeComponent();
        }
    }
}
