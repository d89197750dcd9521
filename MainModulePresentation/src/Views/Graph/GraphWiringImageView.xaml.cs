/*
 * Code-behind whose refresh forces an immediate layout pass on two elements declared in the view's
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using JaldaVex.Business.Interfaces;
using MainModulePresentation.ViewModel;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// Interaction logic for GraphWiringImageView.xaml
    /// </summary>
    public partial class GraphWiringImageView: GraphObjectViewBase, IRefreshableView
    {
        public GraphWiringImageView()
        {
            // Builds the XAML element tree; TGauge and TGauge2 exist only after this call.
            InitializeComponent();
        }

        #region IRefreshableView Members

        public void RefreshView()
        {
            // UpdateLayout measures and arranges now rather than waiting for WPF's next deferred
            // layout pass.
            TGauge.UpdateLayout();
            TGauge2.UpdateLayout();
        }

        #endregion
    }
}
