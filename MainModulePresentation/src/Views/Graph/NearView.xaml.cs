/*
 * Code-behind for a graph element whose line, lineNear, stretches down by the LineHeight
 * dependency property, and which exposes offsets to place it beside other elements.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    ///     Logique d'interaction pour NearView.xaml
    /// </summary>
    public partial class NearView : GraphObjectViewBase
    {
        #region Fields

        /// <summary>
        /// A change to LineHeight runs OnPropertyChangedLineHeight, so the line's end point follows
        /// each new value.
        /// </summary>
        public static readonly DependencyProperty LineHeightProperty =
            DependencyProperty.Register(nameof(LineHeight), typeof(double), typeof(NearView),
                new PropertyMetadata(OnPropertyChangedLineHeight));

        private double posX;

        #endregion Fields

        #region Constructors

        public NearView()
        {
            this.InitializeComponent();
        }

        #endregion Constructors

        #region Properties

        public double LineHeight
        {
            get => (double)GetValue(LineHeightProperty);
            set => SetValue(LineHeightProperty, value);
        }

        public double PositionX { get => this.posX; set => this.posX = value; }

        /// <summary>
        /// Adds half the stroke thickness to the width, e.g. width 10 and stroke 4 give 12.
        /// </summary>
        public double OffsetX => this.ActualWidth + (this.lineNear.StrokeThickness / 2);

        /// <summary>
        ///     Permet de recuperer l'offset en y pour etre coller au border en fonction du top
        /// </summary>
        public double OffsetY => this.ActualWidth;

        #endregion Properties

        #region Methods

        public static void OnPropertyChangedLineHeight(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //on recupere nos coordonnees
            var line = d as NearView;

            // The end point is measured from the start point: with Y1 = 5 and a new height of 20,
            // Y2 becomes 25.
            if (line != null)
                line.lineNear.Y2 = (double)e.NewValue + line.lineNear.Y1;
        }

        #endregion Methods
    }
}
