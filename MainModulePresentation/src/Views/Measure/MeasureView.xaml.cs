/*
 * Code-behind for the measure view; construction only loads its XAML markup.
 */
namespace MainModulePresentation.Views.Measure
{
	public partial class MeasureView
	{
		public MeasureView()
		{
			this.InitializeComponent();
		}
	}
}
