using System.Windows;

namespace MainModulePresentation.Views.ChangeRefName
{
    /// <summary>
    /// Interaction logic for ChangeRefNameView.xaml (its view model is in ChangeRefNameViewModel.cs)
    /// </summary>
    public partial class ChangeRefNameView : Window
    {
        public ChangeRefNameView()
        {
            InitializeComponent();
        }
    }
}
