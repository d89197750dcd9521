/*
 * Code-behind for a XAML view deriving from SettingPanelViewItem; it adds no behavior of its own.
 */
using System.Windows;
using MainModulePresentation.Control;
using System.IO.Ports;
using System.Windows.Controls;

namespace MainModulePresentation.Views.OutputSettings
{
    /// <summary>
    /// Interaction logic for EcholossView.xaml
    /// </summary>
    public partial class EcholossView : SettingPanelViewItem
    {
        public EcholossView()
        {
            // Builds the element tree from the paired XAML, so named elements stay null until this
            // runs.
            InitializeComponent();
        }

    }
}
