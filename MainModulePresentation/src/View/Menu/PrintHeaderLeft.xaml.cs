namespace MainModulePresentation.View.Menu
{
    /// <summary>
    /// Interaction logic for PrintHeaderLeft.xaml
    /// </summary>
    public partial class PrintHeaderLeft : PrintHeaderBase
    {
        public PrintHeaderLeft()
        {
            InitializeComponent();
        }
    }
}
