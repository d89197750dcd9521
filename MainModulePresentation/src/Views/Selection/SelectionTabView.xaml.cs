using System.Windows.Controls;

namespace MainModulePresentation.Views.Selection
{
    /// <summary>
    /// Interaction logic for SelectionTabView.xaml
    /// </summary>
    public partial class SelectionTabView : UserControl
    {
        public SelectionTabView()
        {
            InitializeComponent();
        }
    }
}
