/*
 * Copies the dependency property registered as "LineLimit" onto the Y2 of the LineLimit element
 * from the XAML, through the Y2Line wrapper; NaN values leave the line unchanged.
 */
using System.Windows;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// Logique d'interaction pour ForegroundLimitView.xaml
    /// </summary>
    public partial class ForegroundLimitView : GraphObjectViewBase
    {
        /// <summary>
        /// The default value is 0, and the callback runs only when the value changes, so the line
        /// keeps its XAML Y2 until a nonzero value is set.
        /// </summary>
        public static readonly DependencyProperty Y2LineLimitProperty = DependencyProperty.Register(
            "LineLimit", typeof(double), typeof(ForegroundLimitView), new PropertyMetadata(OnPropertyLineLimit));

        public ForegroundLimitView() 
        {
            InitializeComponent();
        }

        public double Y2Line
        {
            get { return (double)GetValue(Y2LineLimitProperty); }
            set { SetValue(Y2LineLimitProperty, value); }
        }

        public static void OnPropertyLineLimit(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ForegroundLimitView view)
            {
                dynamic value = (double)e.NewValue;

                if (!(double.IsNaN(value)))
                {
                    view.LineLimit.Y2 = value;
                }
            }
        }
    }
}
