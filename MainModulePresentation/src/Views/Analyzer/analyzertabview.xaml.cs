/*
 * Code-behind for the analyzer tab; it loads its XAML layout and passes refresh requests on to the
 * embedded graph view.
 */
using MainModulePresentation.ViewModel;
using System.Windows.Controls;

namespace MainModulePresentation.Views.Analyzer
{
    /// <summary>
    /// Interaction logic for AnalyzerTabView.xaml
    /// </summary>
    public partial class AnalyzerTabView : UserControl, IRefreshableView
    {
        public AnalyzerTabView()
        {
            InitializeComponent();
        }

        public void RefreshView()
        {
            // graphView is a named XAML element, set by InitializeComponent in the constructor.
            graphView.RefreshView();
        }
    }
}
