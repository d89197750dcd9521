/*
 * Code-behind for a settings panel item; all of its layout comes from its XAML.
 */
using Cinch;
using MainModulePresentation.Control;
using System.Windows;

namespace MainModulePresentation.Views.AdvancedParameters
{
    /// <summary>
    /// Interaction logic for EchoFilterView.xaml
    /// </summary>
    public partial class EchoFilterView : SettingPanelViewItem
    {
        public EchoFilterView()
        {
            // Loads the markup; without this call the panel shows nothing.
            InitializeComponent();
        }
    }
}
