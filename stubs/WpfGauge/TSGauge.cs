// Stand-in for WpfGauge's TSGauge: a half-circle dial that fills its cell and points a needle at
// Value within Minimum..Maximum (the graph's wiring view places two of them and refreshes their layout).
using System;
using System.Windows;
using System.Windows.Media;

namespace WpfGauge
{
    public class TSGauge : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(TSGauge), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(TSGauge), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(TSGauge), new FrameworkPropertyMetadata(100d, FrameworkPropertyMetadataOptions.AffectsRender));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        // A small dial, twice as wide as high, within the space offered (an unbounded column would
        // otherwise give it no width).
        protected override Size MeasureOverride(Size availableSize)
        {
            double height = Math.Min(availableSize.Height, 40);
            return new Size(Math.Min(availableSize.Width, 2 * height), height);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            double radius = Math.Min(ActualWidth / 2, ActualHeight) - 2;
            if (radius <= 0)
            {
                return;
            }
            Point center = new Point(ActualWidth / 2, (ActualHeight + radius) / 2);
            Pen pen = new Pen(Brushes.DimGray, 2);
            StreamGeometry dial = new StreamGeometry();
            using (StreamGeometryContext context = dial.Open())
            {
                context.BeginFigure(new Point(center.X - radius, center.Y), true, true);
                context.ArcTo(new Point(center.X + radius, center.Y), new Size(radius, radius), 0, false, SweepDirection.Clockwise, true, false);
            }
            drawingContext.DrawGeometry(Brushes.WhiteSmoke, pen, dial);

            // Minimum points left, Maximum right; a value outside the range stops at the nearer end.
            double span = Maximum - Minimum;
            double ratio = span > 0 ? Math.Max(0, Math.Min(1, (Value - Minimum) / span)) : 0;
            double angle = Math.PI * (1 - ratio);
            Point tip = new Point(center.X + radius * 0.9 * Math.Cos(angle), center.Y - radius * 0.9 * Math.Sin(angle));
            drawingContext.DrawLine(new Pen(Brushes.Firebrick, 3), center, tip);
            drawingContext.DrawEllipse(Brushes.DimGray, null, center, 4, 4);
        }
    }
}
