/*
 * Mirrors a double dependency property onto the Y2 end of the lineDB element from the XAML, so a
 * binding or style can move that line's end point through the Y2Line wrapper; NaN values are
 * ignored.
 */
using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// Interaction logic for DeadbandView.xaml
    /// </summary>
    public partial class DeadbandView : GraphObjectViewBase
    {
        #region Dependency properties

        public static readonly DependencyProperty Y2LigneFatProperty = DependencyProperty.Register(
            "Y2LigneFat", typeof(double), typeof(DeadbandView), new PropertyMetadata(OnPropertyY2LigneFat));

        #endregion

        public DeadbandView()
        {
            InitializeComponent();
        }

        public double Y2Line
        {
            get { return (double)GetValue(Y2LigneFatProperty); }
            set { SetValue(Y2LigneFatProperty, value); }
        }


        public static void OnPropertyY2LigneFat(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DeadbandView deadbandView)
            {
                dynamic value = (double)e.NewValue;

                // Skipping NaN keeps lineDB at its last valid Y2, even though the property itself
                // now holds NaN.
                if (!(double.IsNaN(value)))
                {
                    deadbandView.lineDB.Y2 = value;
                }
            }
        }
    }
}
