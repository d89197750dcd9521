using System.Windows;
using System.Windows.Controls;
using TypeSensor=JaldeMex.XXSoftware.BusinessModel.Enums.TypeSensor;

namespace MainModulePresentation.Views.Graph
 {
    /// <summary>
    /// Logique d'interaction pour ModeSelectorView.xaml
    /// </summary>
    public partial class ModeSelectorView : UserControl
    {
        /// <summary>
        /// The view only builds its XAML. The combo box starts with no items and needs filling from
        /// outside.
        /// </summary>
        public ModeSelectorView()
        {
            InitializeComponent();
        }
    }
}
