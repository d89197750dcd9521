/*
 * Code-behind for the multiplexer settings panel, a SettingPanelViewItem whose constructor only
 * loads its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace MainModulePresentation.Views.DetectionSettings
{
    /// <summary>
    /// Interaction logic for MultiplexerView.xaml
    /// </summary>
    public partial class MultiplexerView : Control.SettingPanelViewItem
    {
        public MultiplexerView()
        {
            InitializeComponent();
        }
    }
}
