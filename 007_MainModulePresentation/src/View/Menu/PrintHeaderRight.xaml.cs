using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.View.Menu
{
    /// <summary>
    /// Interaction logic for PrintHeaderRight.xaml
    /// </summary>
    public partial class PrintHeaderRight : UserControl
    {
        public PrintHeaderRight()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PrintPaginator draws this control through a VisualBrush without putting it in a window, so it
        /// lays itself out as soon as its size is given.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if ((e.Property == WidthProperty || e.Property == HeightProperty) && !double.IsNaN(Width) && !double.IsNaN(Height))
            {
                Measure(new Size(Width, Height));
                Arrange(new Rect(0, 0, Width, Height));
            }
        }
    }
}
