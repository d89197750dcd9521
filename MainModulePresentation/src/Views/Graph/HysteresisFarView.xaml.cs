/*
 * Drives the end point of the LineHystFar element from the view's markup through two dependency
 * properties, each of whose change callbacks writes that element's Y2 directly. Y2Line (registered
 * as "LineHystFar") copies its value into Y2, and LineHeight sets Y2 to its value plus the
 * element's current Y1, so whichever changed last decides Y2. OffsetX and OffsetY are derived from
 * the rendered width.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.Views.Graph
{
    public partial class HysteresisFarView : GraphObjectViewBase
    {
        /// <summary>
        /// Backing store for PositionX, which is a plain property: setting it raises no change
        /// callback and does not touch the layout.
        /// </summary>
        private double posX;

        public HysteresisFarView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty Y2LineHystFarProperty =
    DependencyProperty.Register("LineHystFar", typeof(double), typeof(HysteresisFarView), new PropertyMetadata(OnPropertyLineHystFar));

        public static void OnPropertyLineHystFar(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as HysteresisFarView;
            if (view != null)
            {
                var dblValue = (double)e.NewValue;
                // A NaN value is ignored, so Y2 keeps its previous value.
                if (!double.IsNaN(dblValue))
                {
                    view.LineHystFar.Y2 = dblValue;
                }
            }
        }

        public static readonly DependencyProperty LineHeightProperty = DependencyProperty.Register("LineHeight", typeof(double),
            typeof(HysteresisFarView), new PropertyMetadata(OnPropertyChangedLineHeight));

        public static void OnPropertyChangedLineHeight(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as HysteresisFarView;
            if (view != null)
            {
                // Y1 is read only when LineHeight changes. For example, LineHeight 40 with Y1 10
                // gives Y2 50, and a later change to Y1 does not recompute Y2.
                view.LineHystFar.Y2 = ((double)e.NewValue) + view.LineHystFar.Y1;
            }
        }



        public double LineHeight
        {
            get { return (double)GetValue(LineHeightProperty); }
            set
            { SetValue(LineHeightProperty, value); }
        }

        public double PositionX { get { return posX; } set { posX = value; } }


        public double OffsetX
        {
            get
            {
                // Adds half the stroke thickness to the rendered width. For example, width 20 and
                // thickness 4 give 22.
                return this.ActualWidth + LineHystFar.StrokeThickness / 2;
            }
        }
        public double OffsetY
        {
            get
            {
                return this.ActualWidth;
            }
        }

        public double Y2Line
        {
            get
            {
                return (double)GetValue(Y2LineHystFarProperty);
            }
            set
            {
                SetValue(Y2LineHystFarProperty, value);
            }
        }



    }
}
