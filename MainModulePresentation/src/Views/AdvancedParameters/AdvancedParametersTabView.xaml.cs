/*
 * Code-behind whose only job is loading this tab's XAML-defined layout.
 */
namespace MainModulePresentation.Views.AdvancedParameters
{
    public partial class AdvancedParametersTabView
    {
        public AdvancedParametersTabView()
        {
            InitializeComponent();
        }
    }
}
