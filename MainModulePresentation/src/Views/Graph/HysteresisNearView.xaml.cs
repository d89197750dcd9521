/*
 * Sets the Y2 end of the LineHystFar element from the view's markup through two dependency
 * properties whose change callbacks write to it directly. Y2Line (registered as "LineHystFar")
 * copies any non-NaN value into Y2. LineHeight sets Y2 to its value plus the element's Y1 at that
 * moment, so the property that changed last wins. OffsetX and OffsetY are computed from the
 * rendered width, and PositionX only stores a number.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// Logique d'interaction pour HysteresisNearView.xaml
    /// </summary>
    public partial class HysteresisNearView : GraphObjectViewBase
    {
        /// <summary>
        /// Plain field behind PositionX. Assigning it notifies nothing and moves nothing on screen.
        /// </summary>
        private double posX;

        public HysteresisNearView()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty Y2LineHystFarProperty =
    DependencyProperty.Register("LineHystFar", typeof(double), typeof(HysteresisNearView), new PropertyMetadata(OnPropertyLineHystFar));

        public static void OnPropertyLineHystFar(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as HysteresisNearView;
            if (view != null)
            {
                // Using dynamic defers the choice of the double.IsNaN overload and the conversion
                // for the Y2 assignment to run time. The property is registered as double, so a
                // boxed double arrives here.
                dynamic dynValue = e.NewValue;
                if (!double.IsNaN(dynValue))
                {
                    view.LineHystFar.Y2 = dynValue;
                }
            }
        }

        public static readonly DependencyProperty LineHeightProperty = DependencyProperty.Register("LineHeight", typeof(double), typeof(HysteresisNearView),
            new PropertyMetadata(OnPropertyChangedLineHeight));

        public static void OnPropertyChangedLineHeight(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as HysteresisNearView;
            if (view != null)
            {
                // Y1 is sampled now. For example, LineHeight 25 with Y1 5 gives Y2 30, and Y2 is
                // not recomputed if Y1 changes later.
                view.LineHystFar.Y2 = ((double)e.NewValue) + view.LineHystFar.Y1;
            }
        }
        public double LineHeight
        {
            get { return (double)GetValue(LineHeightProperty); }
            set
            { SetValue(LineHeightProperty, value); }
        }
        public double PositionX
        {
            get
            {
                return posX;
            }

            set
            {
                posX = value;
            }
        }

        public double OffsetX
        {
            get
            {
                // For example, an ActualWidth of 30 with StrokeThickness 2 returns 31. ActualWidth
                // is 0 before the first layout pass.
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
