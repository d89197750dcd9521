 namespace MainModulePresentation.Views.TeachMethodSettings
{
    using MainModulePresentation.Control;

    /// <summary>
    /// Logika interakcji dla klasy ReflectorWindowView.xaml
    /// </summary>
    public partial class ReflectorWindowView : SettingPanelViewItem
    {
        public ReflectorWindowView()
        {
            // InitializeComponent must stay the first call, because the markup's base type has to
            // match SettingPanelViewItem.
            InitializeComponent();
        }
    }
}
