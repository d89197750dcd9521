/*
 * Code-behind for the noise detection settings view, a SettingPanelViewItem whose constructor only
 * loads its XAML markup.
 */
using MainModulePresentation.Control;

namespace MainModulePresentation.Views.NoiseParameters
{
	/// <summary>
	/// Interaction logic for NoiseDetectionSettingView.xaml
	/// </summary>
	public partial class NoiseDetectionSettingsView : SettingPanelViewItem
	{
		public NoiseDetectionSettingsView()
		{
			this.InitializeComponent();
		}
	}
}
