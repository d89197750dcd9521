namespace MainModulePresentation.Views.Graph
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for ReflectorNearLimitView.xaml
    /// </summary>
    public partial class ReflectorNearLimitView : GraphObjectViewBase
    {
        /// <summary>
        /// offset x position
        /// </summary>
        private double posX;

        /// <summary>
        /// Line Height property
        /// </summary>
        public static readonly DependencyProperty LineHeightProperty =
            DependencyProperty.Register("LineHeight", typeof(double), typeof(ReflectorNearLimitView), new PropertyMetadata(OnPropertyChangedLineHeight));

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectorNearLimitView"/> class.
        /// </summary>
        public ReflectorNearLimitView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Called when [property changed line height].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        public static void OnPropertyChangedLineHeight(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ReflectorNearLimitView view = d as ReflectorNearLimitView;
            // Before the label is measured its ActualHeight is zero, so an early height change
            // leaves the line longer until the height is set again.
            if (view != null)
            {
                // The line ends at the requested height from Y1, minus the label height. For
                // example, height 80, Y1 0 and a 20 high label give Y2 = 60.
                view.ReflectorLineLimit.Y2 = (double)e.NewValue + view.ReflectorLineLimit.Y1 - view.TXT_ReflectorNearLimit.ActualHeight;
            }            
        }

        /// <summary>
        /// Gets or sets the height of the line.
        /// </summary>
        /// <value>
        /// The height of the line.
        /// </value>
        public double LineHeight
        {
            get
            {
                return (double)this.GetValue(LineHeightProperty);
            }

            set
            {
                this.SetValue(LineHeightProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the position x.
        /// </summary>
        /// <value>
        /// The position x.
        /// </value>
        public new double PositionX
        {
            // This shadows the base PositionX with a private field, so code holding a base-class
            // reference reads the base value, not this one.
            get
            {
                return this.posX;
            }

            set
            {
                this.posX = value;
            }
        }

        /// <summary>
        /// Gets the offset x.
        /// </summary>
        /// <value>
        /// The offset x.
        /// </value>
        public new double OffsetX
        {
            // Always zero, so this marker gets no horizontal offset; it hides the base member
            // rather than overriding it.
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets the offset y.
        /// </summary>
        /// <value>
        /// The offset y.
        /// </value>
        public new double OffsetY
        {
            get
            {
                return this.ActualWidth;
            }
        }            
        
        /// <summary>
        /// A change in label size moves the marker, so the horizontal position is recomputed
        /// whenever the label is resized.
        /// </summary>
        private void TXT_ReflectorLineLimit_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateXPosition();
        }

    }
}
