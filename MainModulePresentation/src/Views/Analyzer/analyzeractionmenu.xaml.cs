/*
 * Code-behind for the analyzer action menu control; its constructor just builds the layout defined
 * in XAML.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using MainModulePresentation.ViewModel;

namespace MainModulePresentation.Views.Analyzer
{
    /// <summary>
    /// Logique d'interaction pour ActionMenu.xaml
    /// </summary>
    public partial class ActionMenu : UserControl
    {
        public ActionMenu()
        {
            // Creates the elements declared in the XAML markup.
            InitializeComponent();
        }
    }
}
