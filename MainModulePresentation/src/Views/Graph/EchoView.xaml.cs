using System.Windows;
using System.Windows.Media;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// Logique d'interaction pour EchoView.xaml
    /// </summary>
    public partial class EchoView : GraphObjectViewBase
    {
        // Using a DependencyProperty as the backing store for EchoColor.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty EchoColorProperty =
            DependencyProperty.Register("EchoColor", typeof(Brush), typeof(EchoView), new PropertyMetadata(Brushes.Azure));

        /// <summary>
        /// Only wires up the XAML; the marker's appearance comes from EchoColor, which defaults to
        /// Brushes.Azure when nothing is set or bound.
        /// </summary>
        public EchoView()
        {
            InitializeComponent();
        }

        #region Dependency Properties

        /// <summary>
        /// Typed as Brush, so any brush works, not just solid colours.
        /// </summary>
        public Brush EchoColor
        {
            get { return (Brush)GetValue(EchoColorProperty); }
            set { SetValue(EchoColorProperty, value); }
        }
        #endregion

    }
}
