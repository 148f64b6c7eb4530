/*
 * Shows I/O bits in a data grid, split into groups of eight rows, with a list box of groups
 * alongside it. The bit count splits into groups that are added or removed at the end of the list.
 * Picking a group scrolls the grid to its first row, and scrolling the grid selects the group
 * under the top of the view. A shared breaker pauses one handler while the other changes the view,
 * so the two don't re-trigger each other.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DALMELIO.Models.Base.Utilities;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Windows.Infrastructure.Utilities;

namespace DALMELIO.CognexExt.UserControls.Device {
  /// <summary>
  /// InOutIOBitView.xaml 的互動邏輯
  /// </summary>
  public partial class InOutIOBitsView : UserControl {
    public static readonly DependencyProperty IsInputProperty = DependencyProperty.Register("IsInput", typeof(bool), typeof(InOutIOBitsView), new FrameworkPropertyMetadata(false, OnIsInputChanged));

    public static readonly DependencyProperty BitBumProperty = DependencyProperty.Register("BitBum", typeof(int), typeof(InOutIOBitsView), new FrameworkPropertyMetadata(0, OnBitNumberChanged));

    /// <summary>
    /// One entry per full block of eight bits, bound to the group list box; each stores its first
    /// and last row index.
    /// </summary>
    private ObservableCollection<IOGroupInfo> _iOGroups = new ObservableCollection<IOGroupInfo>();
    /// <summary>
    /// Set while either sync handler is changing the view; both handlers return early when it is
    /// paused.
    /// </summary>
    private ProcessingBreaker _breaker = new ProcessingBreaker();

    public InOutIOBitsView() {
      InitializeComponent();
      Loaded += InOutIOBitsView_Loaded;
      listBoxIndicator.ItemsSource = _iOGroups;
    }


    public bool IsInput {
      get => (bool)GetValue(IsInputProperty);
      set => SetValue(IsInputProperty, value);
    }

    private static void OnIsInputChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      var inOutIOBitsView = d as InOutIOBitsView;
      if (inOutIOBitsView != null) {
        // Only the column header changes; the same grid serves input and output bits.
        var str = (bool)e.NewValue ? "IOCard.InputBitIndex" : "IOCard.OutputBitIndex";
        inOutIOBitsView.columIndex.Header = TranslateHelper.Translate(str, true, false);
      }
    }

    public int BitBum {
      get => (int)GetValue(BitBumProperty);
      set => SetValue(BitBumProperty, value);
    }

    private static void OnBitNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      var inOutIOBitsView = d as InOutIOBitsView;
      if (inOutIOBitsView != null) {
        inOutIOBitsView.OnBitNumChanged();
      }
    }

    private void OnBitNumChanged() {
      // Integer division drops any partial group: 20 bits give 2 groups, rows 0–7 and 8–15, and
      // bits 16–19 get no group entry.
      var dividend = BitBum / 8;
      var originCount = _iOGroups.Count;

      if (dividend == originCount) {
        return;
      }

      if (dividend < originCount) {
        // Shrinking removes groups from the end, so the remaining groups keep their row ranges.
        while (_iOGroups.Count - dividend > 0) {
          _iOGroups.RemoveAt(_iOGroups.Count - 1);
        }
      } else {
        var gapCount = dividend - originCount;
        for (int i = 0; i < gapCount; i++) {
          // New groups continue from the old count: growing from 2 to 4 groups adds rows 16–23 and
          // 24–31.
          var start = (originCount + i) * 8;
          var end = start + 8 - 1;
          _iOGroups.Add(new IOGroupInfo(start, end));
        }
      }

      // Either branch changes the selection. Moving to 0 scrolls to the first group directly.
      // Moving from 0 to -1 makes ListBox_SelectionChanged set it back to 0, which also scrolls.
      if (_iOGroups.Count > 0) {
        if (listBoxIndicator.SelectedIndex != 0) {
          listBoxIndicator.SelectedIndex = 0;
        } else {
          listBoxIndicator.SelectedIndex = -1;
        }
      }
    }

    private void InOutIOBitsView_Loaded(object sender, RoutedEventArgs e) {
    }

    private void dataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e) {
      var rowHeight = dataGrid.RowHeight;
      // Ignored while paused, when every row already fits in the viewport, or when the move is
      // under one pixel.
      if (_breaker.Paused || e.ViewportHeight > dataGrid.Items.Count * dataGrid.RowHeight || Math.Abs(e.VerticalChange) < 1) {
        return;
      }

      var scrollOffset = (int)e.VerticalOffset;

      // Matches on pixel ranges. With RowHeight 20, group 8–15 covers offsets 160–300, so offset
      // 170 selects it. Offset 150 falls between group 0 (0–140) and group 1, matches nothing, and
      // leaves the selection unchanged.
      var iOGroup = _iOGroups.FirstOrDefault(x => x.StartIndex * rowHeight <= scrollOffset && scrollOffset <= x.EndIndex * rowHeight);

      if (iOGroup != null) {
        // Pausing keeps the selection change from running ListBox_SelectionChanged and scrolling
        // the grid again.
        using (_breaker.PauseProcessing()) {
          listBoxIndicator.SelectedIndex = this._iOGroups.IndexOf(iOGroup);
        }
      }
    }

    private void ListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
      if (this._breaker.Paused) {
        return;
      }

      // An empty selection is replaced with the first group whenever any group exists.
      if (listBoxIndicator.SelectedIndex == -1) {
        if (_iOGroups.Count > 0) {
          listBoxIndicator.SelectedIndex = 0;
        }
        return;
      }

      var iOGroupInfo = listBoxIndicator.SelectedItem as IOGroupInfo;

      if (iOGroupInfo == null) {
        return;
      }

      using (_breaker.PauseProcessing()) {
        ScrollTo(iOGroupInfo);
      }
    }

    private void ScrollTo(IOGroupInfo iOGroupInfo) {
      // A group whose first row is past the grid's last item is not scrolled to.
      if (iOGroupInfo.StartIndex > this.dataGrid.Items.Count - 1) {
        return;
      }

      // Uses the first ScrollViewer found inside the grid; if none is found yet, nothing scrolls.
      var scrollViewer = Utility.GetDescendantContexts<ScrollViewer>(this.dataGrid).FirstOrDefault() as ScrollViewer;
      if (scrollViewer == null) {
        return;
      }

      scrollViewer.ScrollToEnd();
      // The final offset is the group's first row times the row height, e.g. row 8 at height 20
      // gives 160.
      scrollViewer.ScrollToVerticalOffset(iOGroupInfo.StartIndex * this.dataGrid.RowHeight);
    }
  }
}
