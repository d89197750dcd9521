/*
 * Code-behind for NearFarView, a PowerGraphObjectViewBase view whose layout lives wholly in XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ALVATRO.ToolPattern.Client;

namespace MainModulePresentation.Views.Analyzer
{
	/// <summary>
	/// NearFarView.xaml 的交互逻辑
	/// </summary>
	public partial class NearFarView : PowerGraphObjectViewBase
	{
		public NearFarView()
		{
			// Loads that markup.
			InitializeComponent();
		}
	}
}
