 /*
  * Code-behind for a XAML view deriving from SettingPanelViewItem; it adds no logic beyond its
  * constructor.
  */
 namespace MainModulePresentation.Views.TeachMethodSettings
{
    using MainModulePresentation.Control;

    /// <summary>
    /// Logique d'interaction avec OffsetView.xaml
    /// </summary>
    public partial class OffsetView : SettingPanelViewItem
    {
        public OffsetView()
        {
            // Loads the controls declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
