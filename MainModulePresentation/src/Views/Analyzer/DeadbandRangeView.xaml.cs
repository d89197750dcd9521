/*
 * Graph element with a Stroke dependency property defaulting to AliceBlue, which the constructor
 * replaces with a themed highlight brush when that resource can be found.
 */
using System.Windows;
using System.Windows.Media;

namespace MainModulePresentation.Views.Analyzer
{
    public partial class DeadbandRangeView
    {
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register("Stroke", typeof(Brush), typeof(DeadbandRangeView), new PropertyMetadata(Brushes.AliceBlue));

        public DeadbandRangeView()
        {
            InitializeComponent();

            // Runs after InitializeComponent. A missing resource or a non-Brush value gives null
            // and leaves the default.
            var brush = TryFindResource("SE_WellezoFuschiaRed_HighlightStroke") as Brush;
            if (brush != null)
            {
                Stroke = brush;
            }
        }

        public Brush Stroke
        {
            get { return (Brush) GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }
    }
}
