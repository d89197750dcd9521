namespace MainModulePresentation.Views.Graph
{    
    using System.Windows;


    /// <summary>
    /// Interaction logic for ReflectorFarLimitView.xaml
    /// </summary>
    public partial class ReflectorFarLimitView : GraphObjectViewBase
    {
        /// <summary>
        /// offset x position
        /// </summary>
        private double posX;

        /// <summary>
        /// Line Height property
        /// </summary>
        public static readonly DependencyProperty LineHeightProperty =
            DependencyProperty.Register("LineHeight", typeof(double), typeof(ReflectorFarLimitView), new PropertyMetadata(OnPropertyChangedLineHeight));

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflectorFarLimitView"/> class.
        /// </summary>
        public ReflectorFarLimitView()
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
            ReflectorFarLimitView view = d as ReflectorFarLimitView;
            // ActualHeight is zero until the label has been laid out, so a height set before the
            // first layout leaves the line longer by the label height.
            if (view != null)
            {
                // The line ends at the requested height measured from Y1, shortened by the label
                // height. For example, height 100, Y1 10 and a 16 high label give Y2 = 94.
                view.ReflectorLineLimit.Y2 = (double)e.NewValue + view.ReflectorLineLimit.Y1 - view.TXT_ReflectorFarLimit.ActualHeight;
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
            // This shadows the base PositionX with a private field, so a value set here is not
            // seen through a base-class reference.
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
            // Always zero, so this view is never shifted horizontally by an offset; it hides the
            // base member rather than overriding it.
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
        /// When the label text changes size, the horizontal position is recomputed so the marker
        /// stays aligned with the new label width.
        /// </summary>
        private void TXT_ReflectorLineLimit_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateXPosition();
        }
    }
}
