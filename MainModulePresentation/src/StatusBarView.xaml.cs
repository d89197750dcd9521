/*
 * Code-behind for a WPF user control; its constructor only loads the layout declared in XAML.
 */
#region

using System.Windows.Controls;

#endregion

namespace MainModulePresentation
{
    /// <summary>
    ///     Interaction logic for StatusBarView.xaml
    /// </summary>
    public partial class StatusBarView : UserControl
    {
        #region Constructor

        public StatusBarView()
        {
            // Builds the elements from markup; named elements are null until this runs.
            InitializeComponent();
        }

        #endregion
    }
}
