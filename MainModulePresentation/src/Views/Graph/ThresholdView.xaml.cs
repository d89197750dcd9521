/*
 * Draws a threshold marker whose vertical line follows the LineHeight dependency property. On each
 * LineHeight change, the line's end Y is set to the new height plus its start Y, minus the
 * rendered heights of a text element and a label. PositionX is a plain stored value with no change
 * notification, and the two offsets come from the view's rendered width.
 */
using System.Windows;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// Interaction logic for ThresholdView.xaml
    /// </summary>
    public partial class ThresholdView
    {
        #region Fields

        /// <summary>
        /// Registered with a change callback, so every new LineHeight value resizes ThresholdLine
        /// at once.
        /// </summary>
        public static readonly DependencyProperty LineHeightProperty =
            DependencyProperty.Register("LineHeight", typeof(double), typeof(ThresholdView),
                new PropertyMetadata(OnPropertyChangedLineHeight));

        private double posX;

        #endregion Fields

        #region Construction | Init

        /// <summary>
        /// Initializes a new instance of the <see cref="ThresholdView"/> class.
        /// </summary>
        public ThresholdView()
        {
            InitializeComponent();
        }

        #endregion Construction | Init
        /// <summary>
        /// Adjusts the end of the threshold line when the line height changes
        /// </summary>
        public static void OnPropertyChangedLineHeight(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var thresholdView = d as ThresholdView;

            if (thresholdView != null)
            {
                // Example: LineHeight 200, Y1 10, text height 20 and label height 15 give Y2 =
                // 175; before layout the two ActualHeight values are 0, so the line runs the full
                // height.
                thresholdView.ThresholdLine.Y2 = (double)e.NewValue
                                                + thresholdView.ThresholdLine.Y1
                                                - thresholdView.TXT_threshold.ActualHeight 
                                                - thresholdView.LBL_threshold.ActualHeight;
            }
           
            
        }
        #region Properties

        public double LineHeight
        {
            get { return (double) GetValue(LineHeightProperty); }
            set { SetValue(LineHeightProperty, value); }
        }

        public double PositionX
        {
            get { return posX; }
            set { posX = value; }
        }

        public double OffsetX
        {
            // Half the rendered width, e.g. 40 for an 80-wide view, and 0 before the view has been
            // laid out.
            get { return ActualWidth / 2; }
        }

        public double OffsetY
        {
            get { return ActualWidth; }
        }

        #endregion Properties
    }
}
