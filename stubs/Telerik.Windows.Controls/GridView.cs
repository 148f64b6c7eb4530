// Stand-in for the Telerik UI controls for WPF: the grid view, built on WPF's DataGrid. Its own
// columns mirror themselves into the DataGrid's; its filter descriptors filter the items shown and
// its sort descriptors sort them; a column's filter descriptor joins the grid's filters while it is
// active; the pin command toggles whether a row is pinned.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

[assembly: System.Windows.Markup.XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation/gridview", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class RadGridView : GridViewDataControl
    {
        private AutoSizeColumnsMode mAutoSizeColumnsMode;

        /// <summary>Fill shares the grid's width among its columns.</summary>
        public AutoSizeColumnsMode AutoSizeColumnsMode
        {
            get { return mAutoSizeColumnsMode; }
            set
            {
                mAutoSizeColumnsMode = value;
                ColumnWidth = value == AutoSizeColumnsMode.Fill ? new DataGridLength(1, DataGridLengthUnitType.Star) : DataGridLength.Auto;
            }
        }

        /// <summary>Whether the panel to group the rows by a column shows; this grid groups nothing.</summary>
        public bool ShowGroupPanel { get; set; }
    }

    public enum AutoSizeColumnsMode
    {
        None,
        Fill,
    }

    public static class RadGridViewCommands
    {
        /// <summary>Pins the row of the parameter's item, or unpins it when it is pinned.</summary>
        public static readonly RoutedUICommand TogglePinnedRowState = new RoutedUICommand("Toggle pinned row state", nameof(TogglePinnedRowState), typeof(RadGridViewCommands));
    }

    public abstract class GridViewColumn : FrameworkContentElement
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            nameof(Header), typeof(object), typeof(GridViewColumn), new PropertyMetadata(null, OnColumnPropertyChanged));

        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register(
            nameof(IsVisible), typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true, OnColumnPropertyChanged));

        public static readonly DependencyProperty IsFilterableProperty = DependencyProperty.Register(
            nameof(IsFilterable), typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

        private string mUniqueName;
        private DataGridColumn mDataGridColumn;

        protected GridViewColumn()
        {
            ColumnFilterDescriptor = new ColumnFilterDescriptor(this);
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public bool IsFilterable
        {
            get { return (bool)GetValue(IsFilterableProperty); }
            set { SetValue(IsFilterableProperty, value); }
        }

        /// <summary>The name the grid's columns are looked up by: as set, else the bound member's path.</summary>
        public string UniqueName
        {
            get { return mUniqueName ?? MemberPath ?? Name; }
            set { mUniqueName = value; }
        }

        public IColumnFilterDescriptor ColumnFilterDescriptor { get; }

        public bool IsReadOnly
        {
            get { return DataGridColumn.IsReadOnly; }
            set { DataGridColumn.IsReadOnly = value; }
        }

        public GridViewDataControl DataControl { get; internal set; }

        internal virtual string MemberPath => null;

        /// <summary>The column's value for an item, read along the bound member's path.</summary>
        public virtual object GetValueForItem(object item)
        {
            object value = item;
            foreach (var part in (MemberPath ?? string.Empty).Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                value = value?.GetType().GetProperty(part)?.GetValue(value);
            }
            return value;
        }

        internal DataGridColumn DataGridColumn => mDataGridColumn ?? (mDataGridColumn = CreateDataGridColumn());

        protected abstract DataGridColumn CreateDataGridColumn();

        private static void OnColumnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var column = (GridViewColumn)d;
            column.DataGridColumn.Header = column.Header;
            column.DataGridColumn.Visibility = column.IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    public abstract class GridViewBoundColumnBase : GridViewColumn
    {
        private BindingBase mDataMemberBinding;

        public BindingBase DataMemberBinding
        {
            get { return mDataMemberBinding; }
            set
            {
                mDataMemberBinding = value;
                if (DataGridColumn is DataGridBoundColumn bound)
                {
                    bound.Binding = value;
                }
            }
        }

        internal override string MemberPath => (mDataMemberBinding as Binding)?.Path?.Path;
    }

    public class GridViewDataColumn : GridViewBoundColumnBase
    {
        protected override DataGridColumn CreateDataGridColumn()
        {
            return new DataGridTextColumn { Header = Header, Binding = DataMemberBinding };
        }
    }

    /// <summary>A column of buttons that pin and unpin their row.</summary>
    public class GridViewPinRowColumn : GridViewColumn
    {
        protected override DataGridColumn CreateDataGridColumn()
        {
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(ButtonBase.CommandProperty, RadGridViewCommands.TogglePinnedRowState);
            button.SetBinding(ButtonBase.CommandParameterProperty, new Binding());
            button.SetValue(ContentControl.ContentProperty, "Pin");
            return new DataGridTemplateColumn { Header = Header, CellTemplate = new DataTemplate { VisualTree = button } };
        }
    }

    public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
    {
        /// <summary>The column of that unique name, or null.</summary>
        public GridViewColumn this[string uniqueName] => this.FirstOrDefault(c => c.UniqueName == uniqueName);
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewDataControl : DataGrid
    {
        public GridViewDataControl()
        {
            AutoGenerateColumns = false;
            Columns = new GridViewColumnCollection();
            Columns.CollectionChanged += OnColumnsChanged;
            FilterDescriptors = new FilterDescriptorCollection();
            FilterDescriptors.CollectionChanged += (s, e) => ApplyFilters();
            SortDescriptors = new SortDescriptorCollection();
            SortDescriptors.CollectionChanged += (s, e) => ApplySorts();
            PinnedItems = new ObservableCollection<object>();
            CommandBindings.Add(new CommandBinding(RadGridViewCommands.TogglePinnedRowState, OnTogglePinnedRowState));
        }

        public new GridViewColumnCollection Columns { get; }

        public FilterDescriptorCollection FilterDescriptors { get; }

        public SortDescriptorCollection SortDescriptors { get; }

        /// <summary>The items whose rows are pinned, in the order they were pinned.</summary>
        public ObservableCollection<object> PinnedItems { get; }

        private void OnColumnsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            base.Columns.Clear();
            foreach (var column in Columns)
            {
                column.DataControl = this;
                base.Columns.Add(column.DataGridColumn);
            }
        }

        /// <summary>A column's filter joins the grid's filters while it is active and leaves when it is not.</summary>
        internal void OnColumnFilterChanged(ColumnFilterDescriptor descriptor)
        {
            bool held = FilterDescriptors.Contains(descriptor);
            if (descriptor.IsActive && !held)
            {
                FilterDescriptors.Add(descriptor);
            }
            else if (!descriptor.IsActive && held)
            {
                FilterDescriptors.Remove(descriptor);
            }
            else if (!FilterDescriptors.IsSuspended)
            {
                ApplyFilters();
            }
        }

        private void ApplyFilters()
        {
            var filters = FilterDescriptors.ToList();
            Items.Filter = filters.Count == 0 ? null : new Predicate<object>(item => filters.All(f => f.SatisfiesFilter(item)));
        }

        private void ApplySorts()
        {
            using (Items.DeferRefresh())
            {
                Items.SortDescriptions.Clear();
                foreach (var sort in SortDescriptors.OfType<ColumnSortDescriptor>())
                {
                    var path = sort.Column?.MemberPath;
                    if (path != null)
                    {
                        Items.SortDescriptions.Add(new SortDescription(path, sort.SortDirection));
                    }
                }
            }
        }

        private void OnTogglePinnedRowState(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter == null)
            {
                return;
            }
            if (!PinnedItems.Remove(e.Parameter))
            {
                PinnedItems.Add(e.Parameter);
            }
        }
    }

    public interface IDistinctValuesFilterDescriptor
    {
        IEnumerable<object> DistinctValues { get; }

        void AddDistinctValue(object value);
    }

    public interface IFieldFilterDescriptor
    {
        OperatorValueFilterDescriptor Filter1 { get; }

        OperatorValueFilterDescriptor Filter2 { get; }

        FilterCompositionLogicalOperator LogicalOperator { get; set; }
    }

    public interface IColumnFilterDescriptor : IFilterDescriptor
    {
        GridViewColumn Column { get; }

        IDistinctValuesFilterDescriptor DistinctFilter { get; }

        IFieldFilterDescriptor FieldFilter { get; }

        bool IsActive { get; }
    }

    /// <summary>
    /// A column's filter: an item passes when its value is one of the chosen distinct values (if
    /// any are chosen) and meets the active field conditions, joined by the logical operator.
    /// </summary>
    public class ColumnFilterDescriptor : IColumnFilterDescriptor, IDistinctValuesFilterDescriptor, IFieldFilterDescriptor
    {
        private readonly List<object> mDistinctValues = new List<object>();
        private FilterCompositionLogicalOperator mLogicalOperator;

        public ColumnFilterDescriptor(GridViewColumn column)
        {
            Column = column;
            Filter1.PropertyChanged += (s, e) => OnChanged();
            Filter2.PropertyChanged += (s, e) => OnChanged();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public GridViewColumn Column { get; }

        public IDistinctValuesFilterDescriptor DistinctFilter => this;

        public IFieldFilterDescriptor FieldFilter => this;

        public IEnumerable<object> DistinctValues => mDistinctValues;

        public OperatorValueFilterDescriptor Filter1 { get; } = new OperatorValueFilterDescriptor();

        public OperatorValueFilterDescriptor Filter2 { get; } = new OperatorValueFilterDescriptor();

        public FilterCompositionLogicalOperator LogicalOperator
        {
            get { return mLogicalOperator; }
            set { mLogicalOperator = value; OnChanged(); }
        }

        public bool IsActive => mDistinctValues.Count > 0 || Filter1.IsActive || Filter2.IsActive;

        public void AddDistinctValue(object value)
        {
            mDistinctValues.Add(value);
            OnChanged();
        }

        public bool SatisfiesFilter(object item)
        {
            var value = Column.GetValueForItem(item);
            if (mDistinctValues.Count > 0 && !mDistinctValues.Any(v => Equals(v, value) || Equals(Convert.ToString(v), Convert.ToString(value))))
            {
                return false;
            }
            var active = new[] { Filter1, Filter2 }.Where(f => f.IsActive).ToList();
            if (active.Count == 0)
            {
                return true;
            }
            return mLogicalOperator == FilterCompositionLogicalOperator.And ? active.All(f => f.Matches(value)) : active.Any(f => f.Matches(value));
        }

        private void OnChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsActive)));
            Column.DataControl?.OnColumnFilterChanged(this);
        }
    }

    public class ColumnSortDescriptor : ISortDescriptor
    {
        private ListSortDirection mSortDirection;

        public event PropertyChangedEventHandler PropertyChanged;

        public GridViewColumn Column { get; set; }

        public ListSortDirection SortDirection
        {
            get { return mSortDirection; }
            set
            {
                mSortDirection = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SortDirection)));
            }
        }
    }
}
