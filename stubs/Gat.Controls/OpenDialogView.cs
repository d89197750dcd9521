// Stand-in for Gat.Controls' OpenDialogView: the window of the WPF open / save file dialog. It lists
// the folders and the files of the current folder that match the chosen filter, with name, type, size
// and date columns; its DataContext is the OpenDialogViewModel that fills and shows it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Gat.Controls.Model;

namespace Gat.Controls
{
    public class OpenDialogView : Window
    {
        internal readonly TextBlock FolderText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 0, 0) };
        internal readonly Button UpButton = new Button { Content = "..", Width = 30 };
        internal readonly ListView Entries = new ListView();
        internal readonly GridViewColumn NameColumn = Column("Name");
        internal readonly GridViewColumn TypeColumn = Column("Type");
        internal readonly GridViewColumn SizeColumn = Column("Size");
        internal readonly GridViewColumn DateColumn = Column("Date");
        internal readonly Label FileNameLabel = new Label();
        internal readonly TextBox FileNameBox = new TextBox { Margin = new Thickness(4) };
        internal readonly Label FilterLabel = new Label();
        internal readonly ComboBox FilterBox = new ComboBox { Margin = new Thickness(4) };
        internal readonly Button AcceptButton = new Button { IsDefault = true, MinWidth = 80, Margin = new Thickness(4) };
        internal readonly Button CancelButton = new Button { IsCancel = true, MinWidth = 80, Margin = new Thickness(4) };

        public OpenDialogView()
        {
            Width = 640;
            Height = 440;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;

            GridView columns = new GridView();
            columns.Columns.Add(NameColumn);
            columns.Columns.Add(TypeColumn);
            columns.Columns.Add(SizeColumn);
            columns.Columns.Add(DateColumn);
            Entries.View = columns;
            Entries.SelectionMode = SelectionMode.Single;

            DockPanel top = new DockPanel { Margin = new Thickness(4) };
            DockPanel.SetDock(UpButton, Dock.Left);
            top.Children.Add(UpButton);
            top.Children.Add(FolderText);

            Grid bottom = new Grid();
            bottom.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            bottom.ColumnDefinitions.Add(new ColumnDefinition());
            bottom.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            bottom.RowDefinitions.Add(new RowDefinition());
            bottom.RowDefinitions.Add(new RowDefinition());
            Place(bottom, FileNameLabel, 0, 0);
            Place(bottom, FileNameBox, 0, 1);
            Place(bottom, AcceptButton, 0, 2);
            Place(bottom, FilterLabel, 1, 0);
            Place(bottom, FilterBox, 1, 1);
            Place(bottom, CancelButton, 1, 2);

            DockPanel root = new DockPanel();
            DockPanel.SetDock(top, Dock.Top);
            DockPanel.SetDock(bottom, Dock.Bottom);
            root.Children.Add(top);
            root.Children.Add(bottom);
            root.Children.Add(Entries);
            Content = root;

            DataContext = new OpenDialogViewModel(this);
        }

        private static GridViewColumn Column(string property)
        {
            return new GridViewColumn { DisplayMemberBinding = new Binding(property) };
        }

        private static void Place(Grid grid, UIElement element, int row, int column)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, column);
            grid.Children.Add(element);
        }
    }
}
