/*
 * Code-behind for the software update window; its constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace MainModulePresentation.Views.SoftwareUpdate
{
    /// <summary>
    /// Interaction logic for SoftwareUpdateView.xaml
    /// </summary>
    public partial class SoftwareUpdateView : Window
    {
        public SoftwareUpdateView()
        {
            InitializeComponent();
        }
    }
}
