/*
 * Code-behind for the loading view; construction only loads its XAML markup.
 */
namespace MainModulePresentation.Views.Loading
{
	public partial class LoadingView
	{
		public LoadingView()
		{
			this.InitializeComponent();
		}
	}
}
