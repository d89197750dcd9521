/*
 * Code-behind for the noise parameters tab; construction only loads its XAML markup.
 */
namespace MainModulePresentation.Views.NoiseParameters
{
	public partial class NoiseParametersTabView
	{
		public NoiseParametersTabView()
		{
			this.InitializeComponent();
		}
	}
}
