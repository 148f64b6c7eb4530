/*
 * Shows a connector report: a record grid in one column and a hosted display in the other, both
 * driven by the HMIConnectorReportViewModel in the DataContext. At runtime, Loaded subscribes to
 * the view model's clean and refresh events and places its DisplayHost in the decorator. It also
 * watches the enclosing Viewbox so it can re-lay out the host. The record column's width is copied
 * back to the view model on every resize and restored from it on load. OnClean undoes the runtime
 * subscriptions and clears the DataContext and the host.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DALMELIO.CognexExt.ViewModels.HMI;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Presentation.ViewModels.HMI;

namespace DALMELIO.CognexExt.UserControls.HMI.ConnectorReport {
  /// <summary>
  /// Class name: DisplayUI
  /// Description: Xaml window which will be displayed in the CommonHMIReportView
  /// </summary>
  public partial class DisplayUI : UserControl {
    /// <summary>
    /// Set in Loaded, and used again by ResizeWinformHost and OnClean.
    /// </summary>
    HMIConnectorReportViewModel _recordVM;

    Viewbox _viewbox = null;
    public DisplayUI() {
      InitializeComponent();
    }
    private void View_Loaded(object sender, RoutedEventArgs e) {
      // Each event is removed before it is added, so a repeated Loaded does not attach a handler
      // twice.
      if (ServiceManager.Instance.GetService<IHMIService>().IsRuntime) {
        _recordVM = this.DataContext as HMIConnectorReportViewModel;
        if (_recordVM != null) {
          ResizeWinformHost();

          _recordVM.CleanEventHandle -= OnClean;
          _recordVM.CleanEventHandle += OnClean;

          _recordVM.RefreshEventHandler -= _recordVM_RefreshEventHandler;
          _recordVM.RefreshEventHandler += _recordVM_RefreshEventHandler;
          column1.Width = new GridLength(_recordVM.RecordColumnWidth, GridUnitType.Pixel);
          decorator.Content = _recordVM.DisplayHost;
          if (_viewbox == null) {
            // The ancestor search starts at this control itself and walks up the visual tree; a
            // found Viewbox is kept for later loads.
            _viewbox = this.FindAncestor<Viewbox>(this);
          }
          if (_viewbox != null) {
            _viewbox.SizeChanged -= UserControl_SizeChanged;
            _viewbox.SizeChanged += UserControl_SizeChanged;
          }
        }
      } else {
        // Outside runtime, only the saved column width is applied; no events are hooked and no
        // display host is placed.
        _recordVM = this.DataContext as HMIConnectorReportViewModel;
        if (_recordVM != null) {
          column1.Width = new GridLength(_recordVM.RecordColumnWidth, GridUnitType.Pixel);
        }
      }

      gdRoot.SizeChanged -= Grid_SizeChanged;
      gdRoot.SizeChanged += Grid_SizeChanged;
    }


    // The record list is filled again each time it opens, and a row chosen in the grid marks its
    // pin on the record (the view model's commands).
    private void cbRecords_DropDownOpened(object sender, System.EventArgs e) {
      (this.DataContext as HMIConnectorReportViewModel)?.DropDownOpenedCommand.Execute(null);
    }

    private void FilterDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e) {
      (this.DataContext as HMIConnectorReportViewModel)?.SelectionChangedCommand?.Execute(this.FilterDataGrid.SelectedItem);
    }

    private void _recordVM_RefreshEventHandler(object sender, ConnectorDataViewModel e) {
      // Brings the row for the item named by the view model into view.
      this.FilterDataGrid.ScrollIntoView(e);
    }

    private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e) {
      ResizeWinformHost();
    }

    /// <summary>
    /// use to set display width
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Grid_SizeChanged(object sender, SizeChangedEventArgs e) {
      // Copies the record column's current width to the view model, so the next Loaded restores
      // it.
      var vm = this.DataContext as HMIConnectorReportViewModel;
      if (vm != null) {
        vm.RecordColumnWidth = column1.ActualWidth;
      }
    }
    private void ResizeWinformHost() {
      if (_recordVM != null) {
        // Changing the alignment to Left and back to Stretch sets the property twice. This
        // invalidates the host's layout even though it ends at Stretch.
        _recordVM.DisplayHost.Host.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
        _recordVM.DisplayHost.Host.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
      }
    }
    private void OnClean() {
      gdRoot.SizeChanged -= Grid_SizeChanged;
      _recordVM.RefreshEventHandler -= _recordVM_RefreshEventHandler;
      _recordVM.CleanEventHandle -= OnClean;
      // Clearing the DataContext and the decorator detaches this view from the view model and its
      // DisplayHost.
      this.DataContext = null;

      this.decorator.Content = null;
      if (this._viewbox != null) {
        _viewbox.SizeChanged -= UserControl_SizeChanged;
        _viewbox = null;
      }
    }

    /// <summary>
    /// helps locate the parent object,refer https://stackoverflow.com/a/15607245
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="element"></param>
    /// <returns></returns>
    private T FindAncestor<T>(DependencyObject element) where T : DependencyObject {
      // Returns the element itself when it is already a T. It returns null once the walk passes
      // the root of the tree.
      if (element is T || element == null) {
        return element as T;
      }
      return this.FindAncestor<T>(VisualTreeHelper.GetParent(element));
    }

    private void GridSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e) {
      double newWidth1 = this.column1.ActualWidth + e.HorizontalChange;
      double totalWidth = this.column1.ActualWidth + this.column2.ActualWidth;

      // The limit compares against the two columns' current actual widths. Below 90% this handler
      // changes nothing.
      if (newWidth1 > totalWidth * 0.9) {
        // 限制最大寬度為90%
        double column1Width = this.column1.Width.Value;
        double column2Width = this.column2.Width.Value;

        double sumWidth = column1Width + column2Width;

        // The current Width values are redistributed as stars in a 9:1 ratio. For example, 300 and
        // 100 sum to 400 and become 360* and 40*.
        double newColumn1Width = sumWidth * 0.9;
        double newColumn2Width = sumWidth - newColumn1Width;

        this.column1.Width = new GridLength(newColumn1Width, GridUnitType.Star);
        this.column2.Width = new GridLength(newColumn2Width, GridUnitType.Star);
      }
    }
  }
}
