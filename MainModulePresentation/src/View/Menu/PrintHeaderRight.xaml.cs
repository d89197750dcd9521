namespace MainModulePresentation.View.Menu
{
    /// <summary>
    /// Interaction logic for PrintHeaderRight.xaml
    /// </summary>
    public partial class PrintHeaderRight : PrintHeaderBase
    {
        public PrintHeaderRight()
        {
            InitializeComponent();
        }
    }
}
