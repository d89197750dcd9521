/*
 * Code-behind for RecordView, a standalone WPF Window rather than a PowerGraphObjectViewBase view
 * like the others here.
 */
using System.Windows;
using System.Windows.Controls;
using ALVATRO.ToolPattern.Client;
using System.Windows.Forms;

namespace MainModulePresentation.Views.Analyzer
{
    /// <summary>
    /// RecordView.xaml 的交互逻辑
    /// </summary>
    public partial class RecordView : Window
    {
        public RecordView()
        {
            // Loads the window's XAML content.
            InitializeComponent();
        }
    }
}
