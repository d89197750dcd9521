/*
 * Code-behind for a settings panel view whose layout is defined in XAML.
 */
using MainModulePresentation.Control;
using System.Windows.Controls;

namespace MainModulePresentation.Views.DetectionSettings
{
    /// <summary>
    /// ReflectorWindowView.xaml 的交互逻辑
    /// </summary>
    public partial class ReflectorWindowView : SettingPanelViewItem
    {
        public ReflectorWindowView()
        {
            // Without this generated call, the controls declared in the markup are never created.
            InitializeComponent();
        }
    }
}
