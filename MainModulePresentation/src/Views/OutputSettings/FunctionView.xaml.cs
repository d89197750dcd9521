/*
 * Code-behind for a second XAML view on the same SettingPanelViewItem base, whose only work is
 * loading its markup.
 */
using System.Windows;
using System.Windows.Controls;
using JaldaVex.Business.Interfaces;
using JaldeMex.XXSoftware.Common;

namespace MainModulePresentation.Views.OutputSettings
{
    /// <summary>
    /// Interaction logic for FunctionView.xaml
    /// </summary>
    public partial class FunctionView : MainModulePresentation.Control.SettingPanelViewItem
    {
        public FunctionView()
        {
            // The build generates InitializeComponent from FunctionView.xaml, and it must run
            // before any element is touched.
            InitializeComponent();
        }

    }
}
