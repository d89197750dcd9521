using System.Windows;

namespace MainModulePresentation.Views.XXBoxUpdate
{
    /// <summary>
    /// Interaction logic for XXBoxUpdateView.xaml
    /// </summary>
    public partial class XXBoxUpdateView : Window
    {
        public XXBoxUpdateView()
        {
            InitializeComponent();
        }
    }
}
