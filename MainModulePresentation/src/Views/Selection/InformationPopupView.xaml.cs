using System.Windows;

namespace MainModulePresentation.Views.Selection
{
    /// <summary>
    /// Interaction logic for InformationPopupView.xaml
    /// </summary>
    public partial class InformationPopupView : Window
    {
        public InformationPopupView()
        {
            InitializeComponent();
        }
    }
}
