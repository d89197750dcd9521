/*
 * Code-behind for a settings panel item that does nothing beyond loading its XAML layout.
 */
using Cinch;
using MainModulePresentation.Control;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace MainModulePresentation.Views.AdvancedParameters
{
    /// <summary>
    /// Interaction logic for MinWindowView.xaml
    /// </summary>
    public partial class MinWindowView : SettingPanelViewItem
    {
        public MinWindowView()
        {
            // Runs first so that elements named in the XAML exist before anything uses them.
            InitializeComponent();
        }
    }
}
