/*
 * Code-behind for a resource dictionary. Its ListView load and resize handlers stretch the last
 * GridView column to fill the width the other columns leave.
 */
using System.Windows;
using System.Windows.Controls;

namespace JaldaVex.Sample.FeedbackZone.Presentation.Theme
{
    public partial class CustomStyles : ResourceDictionary
    {
        public CustomStyles()
        {
            InitializeComponent();
        }

        private void ListView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The handlers expect their sender to be a ListView.
            UpdateColumnsWidth(sender as ListView);
        }

        private void ListView_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateColumnsWidth(sender as ListView);
        }

        private void UpdateColumnsWidth(ListView listView)
        {
            // Nothing happens without a view. When a view is set, it must be a GridView with at
            // least one column.
            if(listView.View != null)
            {
                var gridView = listView.View as GridView;
                var lastColumnIndex = gridView.Columns.Count - 1;

                // A NaN width triggers a measure pass before the width is read.
                if (double.IsNaN(listView.ActualWidth))
                    listView.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                var availableWidth = listView.ActualWidth;
                // Example: a ListView 500 wide with columns of 120 and 180 gives the last column
                // 200. If the other columns are wider than the ListView, the width is clamped to
                // 0.
                for (var i = 0; i < gridView.Columns.Count; i++)
                {
                    if (i != lastColumnIndex)
                        availableWidth -= gridView.Columns[i].ActualWidth;
                }

                var width = availableWidth >= 0 ? availableWidth : 0;

                (listView.View as GridView).Columns[lastColumnIndex].Width = width;
            }
        }
    }
}
