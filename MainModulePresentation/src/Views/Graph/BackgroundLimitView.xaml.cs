/*
 * Code-behind for a graph view that moves the Y2 end of its LineLimit element whenever the double
 * dependency property behind Y2Line changes; the change callback copies the new value straight
 * onto the line.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.Views.Graph
{
	public partial class BackgroundLimitView : GraphObjectViewBase
	{
		public BackgroundLimitView()
		{
			this.InitializeComponent();
		}

		public double Y2Line
		{
			get => (double)GetValue(Y2LineLimitProperty);
			set => SetValue(Y2LineLimitProperty, value);
		}

		public static readonly DependencyProperty Y2LineLimitProperty =
			DependencyProperty.Register("LineLimit", typeof(double), typeof(BackgroundLimitView),
				new PropertyMetadata(OnPropertyLineLimit));

		public static void OnPropertyLineLimit(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if (d is BackgroundLimitView me)
			{
				dynamic newDynamicValue = (double)e.NewValue;
				// A NaN value is ignored, so the line keeps its previous Y2 instead of becoming
				// undrawable.
				if (!double.IsNaN(newDynamicValue))
				{
					me.LineLimit.Y2 = newDynamicValue;
				}
			}
		}

		public double OffsetY => this.ActualWidth;
	}
}
