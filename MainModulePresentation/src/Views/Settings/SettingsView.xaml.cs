/*
 * Code-behind for the settings view, which keeps a graph and the content of the active tab up to
 * date. RefreshView refreshes graphView first and then the selected tab's content. Switching tabs
 * refreshes the newly shown content, so a tab shows current data when opened. Tab content is
 * refreshed only when it implements the ViewModel IRefreshableView interface.
 */
using System.Windows.Controls;

using MainModulePresentation.ViewModel;


namespace MainModulePresentation.Views.Settings
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl, IRefreshableView
    {
        public SettingsView()
        {
            InitializeComponent();
        }

        private void TabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems holds the newly selected tabs; items that are not TabItems, or whose
            // content lacks the interface, are skipped.
            foreach (var tabItem in e.AddedItems)
            {
                if (tabItem is TabItem T)
                {
                    var vm = T.Content as MainModulePresentation.ViewModel.IRefreshableView;
                    if (vm != null)
                        vm.RefreshView();
                }
            }
        }
        public void RefreshView()
        {
            //Refresh Graph
            graphView.RefreshView();

            //Refresh selected Tab Item
            if (TabControl1.SelectedItem != null)
            {
                // Only the visible tab is refreshed; other tabs wait until selection change
                // refreshes them.
                var vm = (TabControl1.SelectedItem as TabItem).Content as MainModulePresentation.ViewModel.IRefreshableView;
                if (vm != null)
                    vm.RefreshView();
            }
        }
    }
}
