/*
 * Code-behind for the overview map display: a Telerik diagram inside gdDiagram that shows the
 * image chosen in HMIOverviewmapViewModel. A user's pick in the display combo box makes the view
 * model update its image, and each ImageSourceChanged refits the diagram. Double-clicking moves
 * gdDiagram into a maximized modal window, where the arrow keys step through the display items and
 * a double-click closes it; gdDiagram then returns to ctrContent. Zoom steps are replaced by a
 * factor of 1.5 within limits set when the diagram loads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Diagrams;
using Telerik.Windows.Diagrams.Core;
using DALMELIO.TelerikExt.ViewModels.HMI;
using MouseButtonEventArgs= System.Windows.Input.MouseButtonEventArgs;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Thickness = System.Windows.Thickness;
using DALMELIO.Presentation.Controls.Primitives;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Core.CustomEventArgs;
using DALMELIO.Core;
using System.Windows.Media.Animation;

namespace DALMELIO.TelerikExt.UserControls.HMI
{
    /// <summary>
    /// Interaction logic for OverviewmapDisplayUI.xaml
    /// </summary>
    public partial class OverviewmapDisplayUI
    {

        /// <summary>
        /// True only while the drop-down is open, so selection changes made while it is closed do
        /// not reload the image.
        /// </summary>
        private bool _isCmbDisplayOpened;

        private HMIOverviewmapViewModel _dataContext;

        private UiServiceAwareWindow _window;

        public OverviewmapDisplayUI()
        {
            InitializeComponent();
        }

        private void CmbDisplay_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isCmbDisplayOpened)
            {
                _dataContext?.UpdateImageSource();
            }
        }

        private void CmbDisplay_OnDropDownOpened(object sender, EventArgs e)
        {
            _isCmbDisplayOpened = true;
        }

        private void CmbDisplay_OnDropDownClosed(object sender, EventArgs e)
        {
            _isCmbDisplayOpened = false;
        }

        private void Overviewmap_OnUnloaded(object sender, RoutedEventArgs e)
        {
            _dataContext.ImageSourceChanged -= OnImageSourceChanged;
        }

        private void Overviewmap_OnLoaded(object sender, RoutedEventArgs e)
        {
            _dataContext = this.DataContext as HMIOverviewmapViewModel;
            // Removing before adding keeps exactly one subscription when Loaded fires more than
            // once.
            _dataContext.ImageSourceChanged -= OnImageSourceChanged;
            _dataContext.ImageSourceChanged += OnImageSourceChanged;
        }

        private void OnImageSourceChanged(object sender, ValueChangedEventArgs<IImageSource> e)
        {
            // Invoke runs the fit on the control's UI thread and waits for the delegate, so the
            // handler works whichever thread raises the event.
            this.Dispatcher.Invoke(() =>
            {
                FitDiagram();
            });
        }

        private void Diagram_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_window != null)
            {
                return;
            }

            _window = new UiServiceAwareWindow(TranslateHelper.GetTranslation("HMI.Overviewmap.ShowWindow"))
            {
                Style = this.FindResource("DefaultWindowStyle") as Style,
                DataContext = _dataContext,
                WindowState =  WindowState.Maximized
            };

            // An element can have only one logical parent, so gdDiagram's current holder has its
            // Content cleared before gdDiagram becomes the window content.
            if (gdDiagram.Parent != null)
            {
                gdDiagram.Parent.SetValue(ContentPresenter.ContentProperty, null);
            }

            _window.Content = gdDiagram;

            _window.MouseDoubleClick -= MaximizeWindow_OnMouseDoubleClick;
            _window.MouseDoubleClick += MaximizeWindow_OnMouseDoubleClick;

            _window.PreviewKeyDown -= MaximizeWindow_OnPreviewKeyUp;
            _window.PreviewKeyDown += MaximizeWindow_OnPreviewKeyUp;

            FitDiagram();
            // ShowDialog blocks until MaximizeWindow_OnMouseDoubleClick closes the window. The
            // steps after it put gdDiagram back into ctrContent and refit it to the smaller area.
            _window.ShowDialog();

            if (gdDiagram.Parent != null)
            {
                gdDiagram.Parent.SetValue(ContentPresenter.ContentProperty, null);
            }

            ctrContent.Content = gdDiagram;

            _window = null;

            FitDiagram();
        }

        private void FitDiagram()
        {
            diagram.AutoFitAsync(new Thickness(10), true);

            digramPane?.RefreshThumbnail();
        }

        private void MaximizeWindow_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (_window != null)
            {
                _window.MouseDoubleClick -= MaximizeWindow_OnMouseDoubleClick;
                _window.PreviewKeyDown -= MaximizeWindow_OnPreviewKeyUp;

                _window.Close();
            }
        }

        private void MaximizeWindow_OnPreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Left and Right move one step within DisplayItems and stop at either end. With three
            // items and index 2, Right does nothing and Left selects index 1. If the selection is
            // not in the list, index is -1, so Left does nothing and Right selects the first item.
            // Every key is marked handled, not just the arrows.
            var index = _dataContext.DisplayItems.IndexOf(_dataContext.SelectedDisplayItem);
            if (e.Key == Key.Left)
            {
                if (index > 0)
                {
                    _dataContext.SelectedDisplayItem = _dataContext.DisplayItems[--index];
                    _dataContext.UpdateImageSource();
                }
            }
            else if (e.Key == Key.Right)
            {
                if (index < (_dataContext.DisplayItems.Count - 1))
                {
                    _dataContext.SelectedDisplayItem = _dataContext.DisplayItems[++index];
                    _dataContext.UpdateImageSource();
                }
            }

            e.Handled = true;
        }

        private void Diagram_OnPreviewZoom(object sender, DiagramZoomEventArgs e)
        {
            // Telerik's own step is replaced: the current zoom is multiplied or divided by 1.5
            // depending on direction, so at zoom 2 a zoom-in targets 3 and a zoom-out about 1.333.
            // A step outside the limits is not assigned and the event is marked handled; at 800,
            // zooming in would give 1200 and is refused.
            var zoom = e.TargetZoom - e.Zoom > 0 ? e.Zoom * 1.5 : e.Zoom / 1.5;
            if (DiagramConstants.MinimumZoom <= zoom && zoom <= DiagramConstants.MaximumZoom)
            {
                e.TargetZoom = zoom;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void Diagram_OnLoaded(object sender, RoutedEventArgs e)
        {
            // DiagramConstants is static, so these limits are shared across the process, not held
            // per diagram.
            DiagramConstants.MinimumZoom = 0.001;
            DiagramConstants.MaximumZoom = 1000;
        }
    }
}
