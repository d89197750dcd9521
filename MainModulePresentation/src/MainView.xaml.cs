/*
 * Code-behind for a WPF user control; its constructor only loads the layout declared in XAML.
 */
#region Using Directives

using System.Windows.Controls;

#endregion

namespace MainModulePresentation
{
    /// <summary>
    ///     Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl
    {
        #region Constructor

        public MainView()
        {
            // Builds the elements from markup; named elements are null until this runs.
            InitializeComponent();
        }

        #endregion
    }
}
