using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.View.Menu
{
    /// <summary>
    /// A printed page header part. PrintPaginator draws it through a VisualBrush without putting it in a
    /// window, so it lays itself out as soon as its size is given.
    /// </summary>
    public class PrintHeaderBase : UserControl
    {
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
