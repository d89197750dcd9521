/*
 * A second PowerGraphObjectViewBase view, shaped like Echo, with its content declared in its own
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ALVATRO.ToolPattern.Client;
using System.Windows.Controls.Primitives;
using Xceed.Wpf.AvalonDock.Layout;

namespace MainModulePresentation.Views.Analyzer
{
    /// <summary>
    /// Echo1View.xaml 的交互逻辑
    /// </summary>
    public partial class Echo1 : PowerGraphObjectViewBase
    {
        public Echo1()
        {
            // Must run first so that named XAML elements are created before any use.
            InitializeComponent();
        }
    }
}
