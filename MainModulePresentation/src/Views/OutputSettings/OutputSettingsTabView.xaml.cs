/*
 * Code-behind for a WPF user control that builds its XAML-defined content when constructed.
 */
using MainModulePresentation.Control;
using System.Windows.Controls;

namespace MainModulePresentation.Views.OutputSettings
{
    /// <summary>
    /// OutputSettingsTabView.xaml 的交互逻辑
    /// </summary>
    public partial class OutputSettingsTabView : UserControl
    {
        #region Construction
        public OutputSettingsTabView()
        {
            // Builds the markup-declared elements, and named child fields stay null until this
            // call runs.
            this.InitializeComponent();
        }
        #endregion
    }
}
