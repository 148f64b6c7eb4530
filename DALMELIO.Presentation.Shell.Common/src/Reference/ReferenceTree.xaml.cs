namespace DALMELIO.Presentation.Shell.Common.Reference
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using DALMELIO.Core.CustomEventArgs;
    using DALMELIO.Presentation.ViewModels.Common.Reference;

    /// <summary>
    /// Interaction logic for ReferenceTree.xaml
    /// </summary>
    public partial class ReferenceTree : UserControl
    {
        #region constructor

        public ReferenceTree()
        {
            this.InitializeComponent();
        }

        #endregion

        #region property

        /// <summary>
        /// Gets or sets the id of the selected source.
        /// </summary>
        public string SourceId
        {
            get { return (string)this.GetValue(ReferenceTree.SourceIdProperty); }

            set { this.SetValue(ReferenceTree.SourceIdProperty, value); }
        }

        /// <summary>
        /// Gets or sets data used in tree.
        /// </summary>
        public IList<ReferenceTreeData> ItemsSource
        {
            get { return (IList<ReferenceTreeData>)this.GetValue(ReferenceTree.ItemsSourceProperty); }
            set { this.SetValue(ReferenceTree.ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the data source is valid. 
        /// </summary>
        public bool IsValid
        {
            get { return (bool)this.GetValue(ReferenceTree.IsValidProperty); }
            set { this.SetValue(ReferenceTree.IsValidProperty, value); }
        }

        /// <summary>
        /// Gets or sets the current selected node data.
        /// </summary>
        private ReferenceTreeData SelectedItem
        {
            get { return (ReferenceTreeData)this.GetValue(ReferenceTree.SelectedItemProperty); }
            set { this.SetValue(ReferenceTree.SelectedItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets the filtered data to show in tree.
        /// </summary>
        private IList<ReferenceTreeData> FilteredItemsSource
        {
            get { return (IList<ReferenceTreeData>)this.GetValue(ReferenceTree.FilteredItemsSourceProperty); }
            set { this.SetValue(ReferenceTree.FilteredItemsSourceProperty, value); }
        }

        /// <summary>
        /// Gets or sets the current search criteria.
        /// </summary>
        private string Filter
        {
            get { return (string)this.GetValue(ReferenceTree.FilterProperty); }
            set { this.SetValue(ReferenceTree.FilterProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the drop down is open.
        /// </summary>
        public bool IsDropDownOpen
        {
            get { return (bool)this.GetValue(ReferenceTree.IsDropDownOpenProperty); }
            set { this.SetValue(ReferenceTree.IsDropDownOpenProperty, value); }
        }

        public event EventHandler DropDownOpened;

        public event EventHandler<ValueChangedEventArgs<string>> SourceIdChanged;
        #endregion

        #region dependency properties

        /// <summary>
        /// Dependency property <see cref="ReferenceTree.SourceId"/>.
        /// </summary>
        public static readonly DependencyProperty SourceIdProperty = DependencyProperty.Register(
            "SourceId", typeof(string), typeof(ReferenceTree), new PropertyMetadata(null, ReferenceTree.SourceIdDataChanged));

        /// <summary>
        /// Dependency property <see cref="ReferenceTree.ItemsSource"/>.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IList<ReferenceTreeData>), typeof(ReferenceTree), new PropertyMetadata(null, ReferenceTree.ItemsSourceChanged));

        /// <summary>
        /// Dependency property <see cref="ReferenceTree.IsValid"/>.
        /// </summary>
        public static readonly DependencyProperty IsValidProperty = DependencyProperty.Register(
            "IsValid", typeof(bool), typeof(ReferenceTree), new PropertyMetadata(true));

        /// <summary>
        /// Dependency property <see cref="ReferenceTree.SelectedItem"/>.
        /// </summary>
        private static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(ReferenceTreeData), typeof(ReferenceTree), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property <see cref="ReferenceTree.FilteredItemsSource"/>.
        /// </summary>
        private static readonly DependencyProperty FilteredItemsSourceProperty = DependencyProperty.Register(
            "FilteredItemsSource", typeof(IList<ReferenceTreeData>), typeof(ReferenceTree), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property <see cref="ReferenceTree.Filter"/>.
        /// </summary>
        private static readonly DependencyProperty FilterProperty = DependencyProperty.Register(
            "Filter", typeof(string), typeof(ReferenceTree), new PropertyMetadata(null, ReferenceTree.FilterChanged));

        /// <summary>
        /// Dependency property <see cref="ReferenceTree.IsDropDownOpen"/>
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            "IsDropDownOpen", typeof(bool), typeof(ReferenceTree), new PropertyMetadata(false, IsDropDownOpenChanged));

        #endregion

        #region property && command

        /// <summary>
        /// Called when <see cref="ReferenceTree.SourceId"/> changed.
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> whose dependency property is changed.</param>
        /// <param name="e">The argument of dependency property change event.</param>
        private static void SourceIdDataChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeView = d as ReferenceTree;
            // Setting SourceId before ItemsSource arrives does nothing here; the selection is
            // resolved later, when ItemsSource changes and UpdateData runs.
            if (treeView.ItemsSource == null)
            {
                return;
            }
            treeView.UpdateData();
        }

        /// <summary>
        /// Called when <see cref="ReferenceTree.ItemsSource"/> changed.
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> whose dependency property is changed.</param>
        /// <param name="e">The argument of dependency property change event.</param>
        private static void ItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeView = d as ReferenceTree;
            // Every ItemsSource change rebuilds the filtered view and looks up SelectedItem again
            // from SourceId, so a new data set drops a selection that no longer exists in it.
            treeView.UpdateData();
        }

        /// <summary>
        /// Called when <see cref="ReferenceTree.Filter"/> changed.
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> whose dependency property is changed.</param>
        /// <param name="e">The argument of dependency property change event.</param>
        private static void FilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeView = d as ReferenceTree;
            // Each change to the filter text rebuilds the tree from the full ItemsSource. With a
            // blank filter the original items are shown, not clones.
            treeView.UpdateData();
        }

        /// <summary>
        /// Called when <see cref="ReferenceTree.IsDropDownOpen"/> changed.
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> whose dependency property is changed.</param>
        /// <param name="e">The argument of dependency property change event.</param>
        private static void IsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeView = d as ReferenceTree;

            if (treeView.IsDropDownOpen)
            {
                treeView.DropDownOpened?.Invoke(treeView, EventArgs.Empty);
            }
            else
            {
                // Closing the drop-down clears the filter and resets the scroll and hit flags, so
                // the next opening starts from the full tree and scrolls to the selection again.
                treeView.FilteredItemsSource = null;
                treeView.Filter = null;
                treeView._scrolled = false;
                treeView._isTreeViewItemHit = false;
            }
        }

        #endregion

        #region member fields

        /// <summary>
        /// Current selected item by mouse left click.
        /// </summary>
        private ReferenceTreeData _treeViewSelectedItem;

        /// <summary>
        /// Save last click time.
        /// </summary>
        private DateTime _lastClickTime = DateTime.MinValue;

        /// <summary>
        /// flag for TreeViewItem Scrolled
        /// </summary>
        private bool _scrolled;

        /// <summary>
        /// Treeview control.
        /// </summary>
        private TreeView _treeView;

        /// <summary>
        /// indicates whether is TreeViewItem clicked.
        /// </summary>
        private bool _isTreeViewItemHit;

        /// <summary>
        /// TextBox control.
        /// </summary>
        private TextBox _searchBox;

        #endregion

        #region control event

        /// <summary>
        /// Called when search textbox is loaded.
        /// </summary>
        /// <param name="sender">Event sender (<see cref="TextBox"/>).</param>
        /// <param name="e">Event argument.</param>
        private void txtSearch_Loaded(object sender, RoutedEventArgs e)
        {
            //textBox to search Tree items & content in window
            _searchBox = sender as TextBox;
        }

        /// <summary>
        /// Called when selected tree item changed.
        /// </summary>
        /// <param name="sender">Event sender (<see cref="TreeView"/>).</param>       
        /// <param name="e">Event argument.</param>
        private void tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            _treeViewSelectedItem = e.NewValue as ReferenceTreeData;
        }

        /// <summary>
        /// Occurs when a button on the mouse is pressed while the mouse pointer is located over the control.
        /// </summary>
        /// <param name="sender">Event sender (<see cref="TreeView"/>).</param>
        /// <param name="e">Event argument (<see cref="System.Windows.Input.MouseEventArgs"/>).</param>
        private void treeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var treeView = sender as TreeView;
            var point = e.GetPosition(treeView);

            // The hit-test callback sets _isTreeViewItemHit from the topmost element under the
            // pointer. That flag decides below whether the press landed on a node or on empty
            // space.
            VisualTreeHelper.HitTest(
                 this._treeView,
                 null,
                 new HitTestResultCallback(this.HitTestCallback),
                 new PointHitTestParameters(point));

            if (!this._isTreeViewItemHit)
            {
                //clicked on empty space, store last mouse click time and open drop down.
                _lastClickTime = DateTime.Now;
                SetValue(ReferenceTree.IsDropDownOpenProperty, true);
            }
            else
            {
                //clicked on item, reset hit flag.
                this._isTreeViewItemHit = false;

                // A double click on a data node commits it at once. Clearing _lastClickTime stops
                // a following single click from counting as a second quick click.
                if ((e.ClickCount == 2) && (_treeViewSelectedItem != null) && _treeViewSelectedItem.IsDataNode)
                {
                    //update selection directly on double left click selected item which represents data.
                    _lastClickTime = DateTime.MinValue;
                    this.UpdateSelection();
                    this.SetValue(ReferenceTree.IsDropDownOpenProperty, false);
                }
                else if ((DateTime.Now - _lastClickTime).TotalMilliseconds < System.Windows.Forms.SystemInformation.DoubleClickTime && (_treeViewSelectedItem != null) && _treeViewSelectedItem.IsDataNode)
                {
                    //left button clicks within DoubleClickTime:
                    //update selection and store last mouse click time.

                    _lastClickTime = DateTime.MinValue;
                    this.UpdateSelection();
                    this.SetValue(ReferenceTree.IsDropDownOpenProperty, false);
                }
                else
                {
                    //left button clicks more than DoubleClickTime:
                    //store last mouse click time and open drop down.

                    _lastClickTime = DateTime.Now;
                    SetValue(ReferenceTree.IsDropDownOpenProperty, true);
                }
            }
        }

        /// <summary>
        /// indicates whether TreeViewItem is clicked.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private HitTestResultBehavior HitTestCallback(HitTestResult result)
        {
            var visual = result.VisualHit as FrameworkElement;
            if (visual != null)
            {
                var tvitem = this.FindVisualParent<TreeViewItem>(visual);
                if (tvitem != null)
                {
                    this._isTreeViewItemHit = true;
                }
                else
                {
                    this._isTreeViewItemHit = false;
                }

                // Only the first, topmost visual hit is checked. Both branches stop the hit test,
                // so nested elements underneath are never visited.
                return HitTestResultBehavior.Stop;
            }

            return HitTestResultBehavior.Stop;
        }

        /// <summary>
        /// Called when the region of the "Switch To..." is left mouse up.
        /// Indicates that already chose one item, mark it as handled to prevent popup closed.
        /// </summary>
        /// <param name="sender">Event sender (<see cref="System.Windows.Controls.Grid"/>).</param>
        /// <param name="e">Event argument.</param>
        private void gb_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the mouse-up as handled keeps it from reaching the parent, which would
            // otherwise close the popup.
            e.Handled = true;
        }

        /// <summary>
        /// Called when tree view is loaded.
        /// </summary>
        /// <param name="sender">Event sender (<see cref="TreeView"/>).</param>
        /// <param name="e">Event argument.</param>
        private void treeView_Loaded(object sender, RoutedEventArgs e)
        {
            this._treeView = sender as TreeView;
            this._treeView.Focus();

            // The offset is computed synchronously, before layout settles, from the current
            // selection and the filtered list. The scroll itself is then run through the
            // Dispatcher.
            double offset = this.GetVerticalParentOffset(SelectedItem, FilteredItemsSource);
            this.Dispatcher.Invoke(
                new Action(
                    () =>
                    {
                        var scrollViewer = this.FindVisualChild<ScrollViewer>(this._treeView);
                        if (scrollViewer != null)
                        {
                            scrollViewer.ScrollToVerticalOffset(offset);
                        }
                    }));
        }

        /// <summary>
        /// Called when TreeViewItem is loaded.
        /// </summary>
        /// <param name="sender">Event sender (<see cref="TreeViewItem"/>).</param>
        /// <param name="e">Event argument (<see cref="RoutedEventArgs"/>).</param>
        private void TreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            var targetTreeViewItem = e.OriginalSource as TreeViewItem;
            if (targetTreeViewItem == null)
            {
                return;
            }

            // Unsubscribing makes each container handle its first Loaded only once; a later reload
            // of the same container is ignored.
            targetTreeViewItem.Loaded -= this.TreeViewItem_Loaded;
            // _scrolled stays true once the selected data node has been brought into view. This
            // stops later item loads from pulling the view elsewhere, until the drop-down closes.
            if (_scrolled || SelectedItem == null)
            {
                return;
            }

            var currentTreeViewItem = targetTreeViewItem.DataContext as ReferenceTreeData;
            // Siblings of the selection are brought into view one after another as they load. Note
            // that a selection without a parent is skipped here.
            if (currentTreeViewItem != null && currentTreeViewItem.Parent != null && SelectedItem.Parent != null && currentTreeViewItem.Parent.Id == SelectedItem.Parent.Id)
            {
                targetTreeViewItem.BringIntoView();
                if (currentTreeViewItem.IsDataNode && currentTreeViewItem.IsSelected)
                {
                    _scrolled = true;
                }
            }
        }

        /// <summary>
        /// Tunneling event on the PreviewMouseWheel event. Disable scroll over combobox/datepicker on unfocused state.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void ComboBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var combobox = sender as ComboBox;
            // While a focused combo box is closed, wheel scrolling is swallowed so it cannot
            // change the value by accident. Once it is open, the wheel scrolls its list as usual.
            if (combobox != null && combobox.IsKeyboardFocusWithin && (!combobox.IsDropDownOpen))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Called on preview key down in search textbox.
        /// </summary>
        /// <param name="sender">Event sender (<see cref="TextBox"/>).</param>
        /// <param name="e">Event argument.</param>
        private void txtSearch_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                case Key.Escape:
                    // Return and Escape are consumed in the search box so they neither insert text
                    // nor close the hosting popup.
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Called on preview key down in whole control.
        /// </summary>
        /// <param name="sender">Event sender (<see cref="ReferenceTree"/>).</param>
        /// <param name="e">Event argument.</param>
        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                case Key.Escape:
                    e.Handled = true;
                    break;
                default:
                    // Any other key sends focus to the search box, so the user can type a filter
                    // from anywhere in the control. The key event then continues on and lands in
                    // the box.
                    if ((this._searchBox != null) && (!this._searchBox.IsFocused))
                    {
                        this._searchBox.Focus();
                    }
                    break;
            }
        }
        #endregion

        private void UpdateSelection()
        {
            if (this._treeViewSelectedItem != null)
            {
                var oldSourceId = SourceId;
                // Picking a virtual node clears the selection and SourceId instead of selecting
                // it.
                if (this._treeViewSelectedItem.Node == ReferenceTreeNode.Virtual)
                {
                    SelectedItem = null;
                    SourceId = null;
                }
                else
                {
                    _treeViewSelectedItem.IsSelected = true;
                    SelectedItem = _treeViewSelectedItem;
                    SourceId = SelectedItem?.Id;
                }

                if (this.SourceIdChanged != null)
                {
                    // SourceIdChanged is raised on every commit, even when the old and new ids are
                    // equal.
                    this.SourceIdChanged(this, new ValueChangedEventArgs<string>(oldSourceId, this.SourceId));
                }
            }
        }

        private void UpdateData()
        {
            var filteredData = this.GetFilteredData(this.ItemsSource, this.Filter);

            var item = this.SelectedItem;
            if (item != null)
            {
                // Every ancestor of the selection is expanded, so the selected node is visible
                // when the tree is shown.
                item.IsSelected = true;
                while (item != null)
                {
                    item.IsExpanded = true;
                    item = item.Parent;
                }
            }

            this.FilteredItemsSource = filteredData;
        }

        private IList<ReferenceTreeData> GetFilteredData(IList<ReferenceTreeData> source, string filter)
        {
            // A blank filter or a null source returns the original list unchanged. Only this path
            // looks up SelectedItem from the unfiltered data.
            if ((string.IsNullOrWhiteSpace(filter)) || source == null)
            {
                this.SelectedItem = GetSelectedData(this.SourceId, source);
                return source;
            }

            var filteredSource = new List<ReferenceTreeData>();
            foreach (var item in source)
            {
                // Virtual nodes always pass the filter, uncloned, so they stay available as a
                // choice to clear the selection.
                if (item.Node == ReferenceTreeNode.Virtual)
                {
                    filteredSource.Add(item);
                    continue;
                }

                var filtredItem = this.GetFilteredData(item, filter);
                if (filtredItem != null)
                {
                    filteredSource.Add(filtredItem);
                }
            }

            return filteredSource;
        }

        private ReferenceTreeData GetFilteredData(ReferenceTreeData source, string filter)
        {
            // A matching group node that has children is deep-cloned whole, so all its descendants
            // show even when they do not match themselves. Its children are not filtered any
            // further.
            if (MatchFilter(source, filter) && (!source.IsDataNode && source.Children.Count > 0))
            {
                var deepClone = source.DeepClone();
                deepClone.IsExpanded = true;
                deepClone.IsSelected = true;
                // While filtering, SelectedItem is moved to the clone with the matching id, so the
                // selection points at a node that is actually in the filtered tree.
                if ((!string.IsNullOrWhiteSpace(this.SourceId) && this.SourceId == deepClone.Id))
                {
                    this.SelectedItem = deepClone;
                }

                return deepClone;
            }

            // Otherwise the node is shallow-cloned and only its matching children are attached.
            // This keeps the original tree unchanged.
            var shallowClone = source.ShallowClone();
            shallowClone.IsExpanded = true;
            if (source.Children.Count > 0)
            {
                foreach (var child in source.Children)
                {
                    var filtredChild = GetFilteredData(child, filter);
                    if (filtredChild != null)
                    {
                        shallowClone.AddChild(filtredChild);
                    }
                }
            }

            // A node is kept if it is a matching data node or if any descendant matched. A group
            // with no matching children is dropped, e.g. group "A" with data "b" and filter "x"
            // gives null.
            if ((MatchFilter(source, filter) && shallowClone.IsDataNode) || shallowClone.Children.Count > 0)
            {
                if (!string.IsNullOrWhiteSpace(this.SourceId) && this.SourceId == shallowClone.Id)
                {
                    this.SelectedItem = shallowClone;
                }

                return shallowClone;
            }

            return null;
        }

        /// <summary>
        /// Whether the source matches the filter.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>True if match, else false.</returns>
        private bool MatchFilter(ReferenceTreeData source, string filter)
        {
            // Matching is a case-insensitive substring test, and a blank filter matches
            // everything. The else branch repeats the same test, so it always returns false.
            if (string.IsNullOrWhiteSpace(filter) || source.Name.ToLower().Contains(filter.ToLower()))
            {
                return true;
            }
            else
            {
                return source.Name.ToLower().Contains(filter.ToLower());
            }
        }

        /// <summary>
        /// Get currently selected data by Id.
        /// </summary>
        /// <param name="selectedId">Selected source id.</param>
        /// <param name="itemsSource">Tree data.</param>
        /// <returns>Instance of <see cref="ReferenceTreeData"/> if selected, else null.</returns>
        private ReferenceTreeData GetSelectedData(string selectedId, IList<ReferenceTreeData> itemsSource)
        {
            if (string.IsNullOrWhiteSpace(selectedId) || itemsSource == null || itemsSource.Count == 0)
            {
                return null;
            }

            foreach (var item in itemsSource)
            {
                var selectedItem = GetSelectedData(selectedId, item);
                if (selectedItem != null)
                {
                    return selectedItem;
                }
            }

            return null;
        }

        private ReferenceTreeData GetSelectedData(string selectedId, ReferenceTreeData source)
        {
            // Children are searched depth-first before the node itself, and the first data node
            // found with the id wins. The comparison uses the SourceId property, not the
            // selectedId parameter.
            if (source.Children.Count > 0)
            {
                foreach (var child in source.Children)
                {
                    var selectedChild = GetSelectedData(selectedId, child);
                    if (selectedChild != null)
                    {
                        return selectedChild;
                    }
                }
            }

            if (source.IsDataNode && (!string.IsNullOrWhiteSpace(this.SourceId) && this.SourceId == source.Id))
            {
                return source;
            }

            return null;
        }

        /// <summary>
        /// Get scroll offset for TreeViewItemHeader.
        /// </summary>
        /// <returns></returns>
        private double GetVerticalParentOffset(ReferenceTreeData selectedItem, IList<ReferenceTreeData> collection)
        {
            // This is a fixed header height in device-independent pixels. It must stay in step
            // with the item template or the scroll target drifts.
            var headerHeight = 33.6;
            var containerHeight = this._treeView.ActualHeight;
            double sum = 0;
            if (selectedItem == null || collection == null || collection.Count == 0)
            {
                return sum;
            }

            //Calculate the total height of TreeViewItem
            ReferenceTreeData tmp = selectedItem;
            while (tmp.Parent != null)
            {
                if (!tmp.IsDataNode)
                {
                    // This adds (index among siblings + 1) × 33.6 for each group level on the
                    // path. For example, a selection under the 3rd group gives 3 × 33.6 = 100.8.
                    sum += (tmp.Parent.Children.IndexOf(tmp) + 1) * headerHeight; //headerHeight is the TreeViewItemHeader's height
                }

                tmp = tmp.Parent;
            }

            // The result is reduced by the visible height and clamped at 0, so a selection that
            // already fits in the view causes no scroll.
            return Math.Max(0, sum - containerHeight);
        }

        /// <summary>
        /// Find the parent node in WPF tree.
        /// </summary>
        /// <typeparam name="T">Any class that inherits DependencyObject.</typeparam>
        /// <param name="child">Child node of the node to find.</param>
        /// <returns>Instance of T if found, else null.</returns>
        private T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            // get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            // we've reached the end of the tree
            if (parentObject == null) return null;

            // check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent == null)
            {
                return this.FindVisualParent<T>(parentObject);
            }

            return parent;
        }

        /// <summary>
        /// Find the visual child.
        /// </summary>
        /// <typeparam name="T">Any class that inherits DependencyObject.</typeparam>
        /// <param name="parent">Parent node.</param>
        /// <returns>Instance of T if found, else null.</returns>
        private T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            // This is a depth-first search that returns the first visual descendant of type T, or
            // null when none is found.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T)
                {
                    return (T)child;
                }
                else
                {
                    T childOfChild = this.FindVisualChild<T>(child);
                    if (childOfChild != null)
                    {
                        return childOfChild;
                    }
                }
            }

            return null;
        }
    }
}
