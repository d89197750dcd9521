 /*
  * Code-behind for a XAML view deriving from SettingPanelViewItem; it adds no logic beyond its
  * constructor.
  */
 namespace MainModulePresentation.Views.TeachMethodSettings
{
    using MainModulePresentation.Control;

    /// <summary>
    /// Logique d'interaction avec PushbuttonView.xaml
    /// </summary>
    public partial class PushbuttonView : SettingPanelViewItem
    {
        public PushbuttonView()
        {
            // Builds the content declared in the XAML into this instance; without it the view
            // shows nothing.
            InitializeComponent();
        }
    }
}
