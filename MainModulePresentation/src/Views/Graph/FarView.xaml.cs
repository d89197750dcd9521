/*
 * Sizes the lineFar element from the LineHeight dependency property by placing its Y2 that many
 * units past Y1. It also exposes a plain position value and offsets derived from the line's
 * thickness and the control's actual width.
 */
using System.Windows;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// Logique d'interaction pour FarView.xaml
    /// </summary>
    public partial class FarView : GraphObjectViewBase
    {
        private double posX;

        // Using a DependencyProperty as the backing store for LineHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LineHeightProperty =
            DependencyProperty.Register("LineHeight", typeof(double), typeof(FarView), new PropertyMetadata(OnPropertyChangedLineHeight));

        public FarView()
        {
            InitializeComponent();
        }

        #region DependencyProperty Callbacks

        public static void OnPropertyChangedLineHeight(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FarView userControl)
            {
                // Y2 is set relative to Y1: with Y1 = 10 and a new LineHeight of 50, Y2 becomes
                // 60. Y1 is read only when LineHeight changes, so a later change to Y1 does not
                // move Y2.
                userControl.lineFar.Y2 = (double)(e.NewValue) + userControl.lineFar.Y1;
            }
        }

        #endregion

        #region Dependency Properties

        public double LineHeight
        {
            get => (double)GetValue(LineHeightProperty);
            set => SetValue(LineHeightProperty, value);
        }

        public double PositionX
        {
            get => this.posX;
            set => this.posX = value;
        }

        public double OffsetX => -this.lineFar.StrokeThickness;

        public double OffsetY => -this.ActualWidth / 2;
        #endregion
    }
}
