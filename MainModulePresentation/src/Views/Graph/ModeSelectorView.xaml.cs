/*
 * Code-behind for a user control that only loads its markup-defined content in the constructor and
 * adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.Views.Graph
 {
    /// <summary>
    /// Logique d'interaction pour ModeSelectorView.xaml
    /// </summary>
    public partial class ModeSelectorView : UserControl
    {
        public ModeSelectorView()
        {
            InitializeComponent();
        }
    }
}
