// Stand-in for Telerik UI for WPF: RadGridView as a DataGrid, its columns, rows and event arguments.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Telerik.Windows.Controls.GridView;

namespace Telerik.Windows.Controls
{
    public enum SortingState
    {
        None,
        Ascending,
        Descending,
    }

    public class DataControl : DataGrid { }

    /// <summary>
    /// A DataGrid whose rows are GridViewRow, whose scroll host is a GridViewScrollViewer and whose
    /// Columns can be looked up by UniqueName.
    /// </summary>
    public class RadGridView : DataControl
    {
        private static ControlTemplate gridTemplate;

        private bool syncingColumns;

        public RadGridView()
        {
            Columns = new GridViewColumnCollection(this);
            base.Columns.CollectionChanged += (s, e) => SyncColumns(() =>
            {
                Columns.Clear();
                foreach (var column in base.Columns.OfType<GridViewColumn>()) Columns.Add(column);
            });
            SortDescriptors.CollectionChanged += (s, e) => ApplySortDescriptors();
            Template = GridTemplate;
        }

        public new GridViewColumnCollection Columns { get; }

        public ObservableCollection<ColumnSortDescriptor> SortDescriptors { get; } = new ObservableCollection<ColumnSortDescriptor>();

        /// <summary>
        /// ShowGroupPanel is only stored and no group panel is shown; in Telerik it shows the panel
        /// where columns are dragged to group the rows.
        /// </summary>
        public bool ShowGroupPanel { get; set; }

        public Visibility RowIndicatorVisibility
        {
            get => HeadersVisibility.HasFlag(DataGridHeadersVisibility.Row) ? Visibility.Visible : Visibility.Collapsed;
            set => HeadersVisibility = value == Visibility.Visible ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column;
        }

        public new event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public new event EventHandler<GridViewSortingEventArgs> Sorting;

        public new event EventHandler<GridViewSelectedCellsChangedEventArgs> SelectedCellsChanged;

        public new event EventHandler<GridViewAutoGeneratingColumnEventArgs> AutoGeneratingColumn;

        public new IList<GridViewCellInfo> SelectedCells => new SelectedCellList(base.SelectedCells);

        public event EventHandler<RowLoadedEventArgs> RowLoaded;

        public event EventHandler<RowEventArgs> RowActivated;

        internal ObservableCollection<DataGridColumn> BaseColumns => base.Columns;

        /// <summary>Copies a change between Columns and the DataGrid's own columns once, not back again.</summary>
        internal void SyncColumns(Action copy)
        {
            if (syncingColumns) return;
            syncingColumns = true;
            try { copy(); }
            finally { syncingColumns = false; }
        }

        protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is GridViewRow;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // The arguments keep only the added items and drop e.RemovedItems, while Telerik's
            // selection arguments also give the removed items.
            SelectionChanged?.Invoke(this, new SelectionChangeEventArgs(e.RoutedEvent, e.AddedItems));
        }

        protected override void OnSelectedCellsChanged(SelectedCellsChangedEventArgs e)
        {
            base.OnSelectedCellsChanged(e);
            SelectedCellsChanged?.Invoke(this, new GridViewSelectedCellsChangedEventArgs(e.AddedCells.Select(c => new GridViewCellInfo(c)).ToList()));
        }

        /// <summary>Each generated column is a GridViewDataColumn bound to its property.</summary>
        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            var column = new GridViewDataColumn
            {
                Header = e.Column.Header,
                UniqueName = e.PropertyName,
                DataMemberBinding = new Binding(e.PropertyName),
                IsReadOnly = e.Column.IsReadOnly,
            };
            e.Column = column;
            base.OnAutoGeneratingColumn(e);
            var args = new GridViewAutoGeneratingColumnEventArgs(column);
            AutoGeneratingColumn?.Invoke(this, args);
            if (args.Cancel) e.Cancel = true;
        }

        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            // Only data rows raise RowLoaded here; Telerik also raises it for header, footer and
            // new rows, which handlers tell apart by testing for GridViewRow.
            if (e.Row is GridViewRow row) RowLoaded?.Invoke(this, new RowLoadedEventArgs(row));
        }

        /// <summary>
        /// Rows are activated here only by double-click; Telerik's RowActivated also fires when
        /// Enter is pressed on a row.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var row = (e.OriginalSource as DependencyObject)?.ParentOfType<GridViewRow>();
            if (row != null) RowActivated?.Invoke(this, new RowEventArgs(row));
        }

        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            var column = eventArgs.Column as GridViewColumn;
            // Without a Sorting handler, the click goes to DataGrid's own sort. That sort only
            // toggles between ascending and descending and leaves SortDescriptors empty, whereas
            // Telerik records a user sort in SortDescriptors.
            if (Sorting == null || column == null)
            {
                base.OnSorting(eventArgs);
                return;
            }
            var oldState = ToState(column.SortDirection);
            var args = new GridViewSortingEventArgs(column, oldState, oldState == SortingState.None ? SortingState.Ascending : oldState == SortingState.Ascending ? SortingState.Descending : SortingState.None);
            Sorting(this, args);
            eventArgs.Handled = true;
            if (args.Cancel) return;
            SortDescriptors.Clear();
            if (args.NewSortingState != SortingState.None)
                SortDescriptors.Add(new ColumnSortDescriptor { Column = column, SortDirection = args.NewSortingState == SortingState.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending });
        }

        private static SortingState ToState(ListSortDirection? direction) =>
            direction == null ? SortingState.None : direction == ListSortDirection.Ascending ? SortingState.Ascending : SortingState.Descending;

        private void ApplySortDescriptors()
        {
            foreach (var column in base.Columns) column.SortDirection = null;
            using (Items.DeferRefresh())
            {
                Items.SortDescriptions.Clear();
                foreach (var descriptor in SortDescriptors.Where(d => d.Column != null))
                {
                    descriptor.Column.SortDirection = descriptor.SortDirection;
                    if (!string.IsNullOrEmpty(descriptor.Column.SortMemberPath))
                        Items.SortDescriptions.Add(new SortDescription(descriptor.Column.SortMemberPath, descriptor.SortDirection));
                }
            }
        }

        /// <summary>The DataGrid template with a GridViewScrollViewer as its scroll host.</summary>
        private static ControlTemplate GridTemplate => gridTemplate ?? (gridTemplate = (ControlTemplate)XamlReader.Parse(@"
<ControlTemplate TargetType='DataGrid'
    xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation'
    xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'
    xmlns:gv='clr-namespace:Telerik.Windows.Controls.GridView;assembly=Telerik.Windows.Controls'>
  <Border Background='{TemplateBinding Background}' BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='{TemplateBinding BorderThickness}' Padding='{TemplateBinding Padding}'>
    <gv:GridViewScrollViewer x:Name='DG_ScrollViewer' Focusable='False'>
      <gv:GridViewScrollViewer.Template>
        <ControlTemplate TargetType='ScrollViewer'>
          <Grid>
            <Grid.ColumnDefinitions><ColumnDefinition Width='Auto'/><ColumnDefinition Width='*'/><ColumnDefinition Width='Auto'/></Grid.ColumnDefinitions>
            <Grid.RowDefinitions><RowDefinition Height='Auto'/><RowDefinition Height='*'/><RowDefinition Height='Auto'/></Grid.RowDefinitions>
            <Border Width='{Binding CellsPanelHorizontalOffset, RelativeSource={RelativeSource AncestorType=DataGrid}}'/>
            <DataGridColumnHeadersPresenter x:Name='PART_ColumnHeadersPresenter' Grid.Column='1'/>
            <ScrollContentPresenter x:Name='PART_ScrollContentPresenter' Grid.Row='1' Grid.ColumnSpan='2' CanContentScroll='{TemplateBinding CanContentScroll}'/>
            <ScrollBar x:Name='PART_VerticalScrollBar' Grid.Row='1' Grid.Column='2' Orientation='Vertical' Maximum='{TemplateBinding ScrollableHeight}' ViewportSize='{TemplateBinding ViewportHeight}' Value='{Binding VerticalOffset, Mode=OneWay, RelativeSource={RelativeSource TemplatedParent}}' Visibility='{TemplateBinding ComputedVerticalScrollBarVisibility}'/>
            <ScrollBar x:Name='PART_HorizontalScrollBar' Grid.Row='2' Grid.Column='1' Orientation='Horizontal' Maximum='{TemplateBinding ScrollableWidth}' ViewportSize='{TemplateBinding ViewportWidth}' Value='{Binding HorizontalOffset, Mode=OneWay, RelativeSource={RelativeSource TemplatedParent}}' Visibility='{TemplateBinding ComputedHorizontalScrollBarVisibility}'/>
          </Grid>
        </ControlTemplate>
      </gv:GridViewScrollViewer.Template>
      <ItemsPresenter SnapsToDevicePixels='{TemplateBinding SnapsToDevicePixels}'/>
    </gv:GridViewScrollViewer>
  </Border>
</ControlTemplate>"));
    }

    /// <summary>The grid's columns, kept in step with the DataGrid's own Columns.</summary>
    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        private readonly RadGridView owner;

        internal GridViewColumnCollection(RadGridView owner)
        {
            this.owner = owner;
        }

        public GridViewColumn this[string uniqueName] => this.FirstOrDefault(c => c.UniqueName == uniqueName);

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            owner.SyncColumns(() =>
            {
                var columns = owner.BaseColumns;
                if (e.OldItems != null) foreach (GridViewColumn column in e.OldItems) columns.Remove(column);
                if (e.Action == NotifyCollectionChangedAction.Reset)
                    foreach (var column in columns.OfType<GridViewColumn>().ToList()) columns.Remove(column);
                if (e.NewItems != null)
                    for (int i = 0; i < e.NewItems.Count; i++)
                        columns.Insert(Math.Min(e.NewStartingIndex + i, columns.Count), (GridViewColumn)e.NewItems[i]);
            });
            base.OnCollectionChanged(e);
        }
    }

    /// <summary>A column drawn by its CellTemplate.</summary>
    public class GridViewColumn : DataGridTemplateColumn
    {
        private string uniqueName;

        public string UniqueName { get => uniqueName ?? SortMemberPath; set => uniqueName = value; }

        public bool IsVisible
        {
            get => Visibility == Visibility.Visible;
            set => Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>A column that shows, and edits, the value DataMemberBinding points at unless it has a CellTemplate.</summary>
    public class GridViewDataColumn : GridViewColumn
    {
        private BindingBase dataMemberBinding;

        public BindingBase DataMemberBinding
        {
            get => dataMemberBinding;
            set
            {
                dataMemberBinding = value;
                if (string.IsNullOrEmpty(SortMemberPath) && value is Binding binding) SortMemberPath = binding.Path?.Path;
            }
        }

        /// <summary>
        /// Every value is shown as text in a TextBlock, booleans included; Telerik's data column
        /// shows a bool as a check box.
        /// </summary>
        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate != null || DataMemberBinding == null) return base.GenerateElement(cell, dataItem);
            var text = new TextBlock { Margin = new Thickness(2, 0, 2, 0) };
            text.SetBinding(TextBlock.TextProperty, DataMemberBinding);
            return text;
        }

        /// <summary>
        /// Editing always uses a TextBox here, whereas Telerik picks an editor by the data type,
        /// such as a check box for a bool or a date picker for a date.
        /// </summary>
        protected override FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem)
        {
            if (CellEditingTemplate != null || CellTemplate != null || DataMemberBinding == null) return base.GenerateEditingElement(cell, dataItem);
            var box = new TextBox();
            box.SetBinding(TextBox.TextProperty, DataMemberBinding);
            return box;
        }
    }

    /// <summary>The DataGrid's selected cells seen as GridViewCellInfo; changes go to the DataGrid.</summary>
    internal sealed class SelectedCellList : IList<GridViewCellInfo>
    {
        private readonly IList<DataGridCellInfo> cells;

        public SelectedCellList(IList<DataGridCellInfo> cells) { this.cells = cells; }

        public GridViewCellInfo this[int index]
        {
            get => new GridViewCellInfo(cells[index]);
            set => cells[index] = value.ToDataGridCellInfo();
        }

        public int Count => cells.Count;

        public bool IsReadOnly => cells.IsReadOnly;

        public void Add(GridViewCellInfo item) => cells.Add(item.ToDataGridCellInfo());

        public void Clear() => cells.Clear();

        public bool Contains(GridViewCellInfo item) => cells.Contains(item.ToDataGridCellInfo());

        public void CopyTo(GridViewCellInfo[] array, int arrayIndex) => this.ToList().CopyTo(array, arrayIndex);

        public IEnumerator<GridViewCellInfo> GetEnumerator() => cells.Select(c => new GridViewCellInfo(c)).GetEnumerator();

        public int IndexOf(GridViewCellInfo item) => cells.IndexOf(item.ToDataGridCellInfo());

        public void Insert(int index, GridViewCellInfo item) => cells.Insert(index, item.ToDataGridCellInfo());

        public bool Remove(GridViewCellInfo item) => cells.Remove(item.ToDataGridCellInfo());

        public void RemoveAt(int index) => cells.RemoveAt(index);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A cell of a grid: its data item and column.</summary>
    public class GridViewCellInfo
    {
        internal GridViewCellInfo(object item, DataGridColumn column)
        {
            Item = item;
            Column = column;
        }

        internal GridViewCellInfo(DataGridCellInfo cell) : this(cell.Item, cell.Column) { }

        public object Item { get; }

        public DataGridColumn Column { get; }

        internal DataGridCellInfo ToDataGridCellInfo() => new DataGridCellInfo(Item, Column);
    }

    /// <summary>A row of a grid; Item is its data item.</summary>
    public class RadRowItem : DataGridRow { }

    public class GridViewSortingEventArgs : CancelEventArgs
    {
        public GridViewSortingEventArgs(GridViewColumn column, SortingState oldSortingState, SortingState newSortingState)
        {
            Column = column;
            OldSortingState = oldSortingState;
            NewSortingState = newSortingState;
        }

        public GridViewColumn Column { get; }

        public SortingState OldSortingState { get; }

        public SortingState NewSortingState { get; set; }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewScrollViewer : ScrollViewer { }

    public class GridViewRowItem : RadRowItem { }

    public class GridViewRow : GridViewRowItem { }

    public class ColumnSortDescriptor
    {
        public GridViewColumn Column { get; set; }

        public ListSortDirection SortDirection { get; set; }
    }

    public class GridViewSelectedCellsChangedEventArgs : EventArgs
    {
        public GridViewSelectedCellsChangedEventArgs(IList<GridViewCellInfo> addedCells)
        {
            AddedCells = addedCells;
        }

        public IList<GridViewCellInfo> AddedCells { get; }
    }

    public class GridViewAutoGeneratingColumnEventArgs : CancelEventArgs
    {
        public GridViewAutoGeneratingColumnEventArgs(GridViewColumn column)
        {
            Column = column;
        }

        public GridViewColumn Column { get; }
    }

    public class RowEventArgs : RadRoutedEventArgs
    {
        public RowEventArgs(GridViewRowItem row)
        {
            Row = row;
        }

        public GridViewRowItem Row { get; }
    }

    public class RowLoadedEventArgs : EventArgs
    {
        public RowLoadedEventArgs(GridViewRowItem row)
        {
            Row = row;
        }

        public GridViewRowItem Row { get; }
    }
}
