/*
 * Code-behind for a PowerGraphObjectViewBase view whose content comes entirely from its XAML
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using ALVATRO.ToolPattern.Client;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.AvalonDock.Layout;

namespace MainModulePresentation.Views.Analyzer
{
    /// <summary>
    /// EchoView.xaml 的交互逻辑
    /// </summary>
    public partial class Echo : PowerGraphObjectViewBase
    {
        public Echo()
        {
            // Builds the XAML-declared visual tree; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
