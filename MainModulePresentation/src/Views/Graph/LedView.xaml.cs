/*
 * Code-behind for a LED graph view that exposes a Radius dependency property, which XAML can bind
 * or style.
 */
using System.Windows;
using System.Windows.Resources;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// Logique d'interaction pour LedView.xaml
    /// </summary>
    public partial class LedView : GraphObjectViewBase
    {
        public static readonly DependencyProperty RadiusProperty =
        DependencyProperty.Register("Radius", typeof(double), typeof(LedView), new PropertyMetadata(20.0));

        public LedView()
            : base()
        {
            InitializeComponent();
            // A local value takes precedence over style setters, so styles cannot override this
            // radius.
            this.Radius = 20;
        }

        public double Radius
        {
            get
            {
                return (double)this.GetValue(RadiusProperty);
            }
            set
            {
                this.SetValue(RadiusProperty, value);
            }
        }
    }
}
