namespace MainModulePresentation.Views.Graph
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for RangeView.xaml
    /// </summary>
    public partial class RangeView : GraphObjectViewBase
    {
        /// <summary>
        /// Y2line des fat ligne property
        /// </summary>
        public static readonly DependencyProperty Y2LigneFatProperty =
            DependencyProperty.Register("Y2LigneFat", typeof(double), typeof(RangeView), new PropertyMetadata(OnPropertyY2LigneFat));

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeView"/> class.
        /// </summary>
        public RangeView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Called when [y2 line property changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The e.</param>
        public static void OnPropertyY2LigneFat(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered for this view type, but the cast still guards against any
            // other dependency object reaching it.
            RangeView view = d as RangeView;
            if (view != null)
            {
                // NaN is skipped so the fat line keeps its last end point instead of being given
                // an invalid coordinate.
                dynamic value = (double)e.NewValue;
                if (!double.IsNaN(value))
                {
                    view.lineFatRange.Y2 = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the y2line.
        /// </summary>
        /// <value>
        /// The y2line.
        /// </value>
        public double Y2Line
        {
            // The property is registered as "Y2LigneFat" while the wrapper is named Y2Line, so
            // bindings must use the registered name.
            get
            {
                return (double)this.GetValue(Y2LigneFatProperty);
            }

            set
            {
                this.SetValue(Y2LigneFatProperty, value);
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
            // This hides the base member instead of overriding it, so callers that hold a
            // GraphObjectViewBase reference get the base value, not the width.
            get
            {
                return this.ActualWidth;
            }
        }

    }
}
