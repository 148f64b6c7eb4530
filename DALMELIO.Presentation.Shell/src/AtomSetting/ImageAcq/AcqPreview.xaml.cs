/*
 * Code-behind for an acquisition preview that passes user actions on images to its view model and
 * cancels image loads that are no longer needed. Menu clicks and mouse moves go to the view model,
 * and recycled list items cancel their thumbnail loads. A weak PropertyChanged subscription on
 * CurrentImage cancels the previous image's original load whenever the current image changes. The
 * subscription is added when ViewModel is set and removed when the control unloads.
 */
using System;
using System.Windows.Controls;
using DALMELIO.Presentation.ViewModels.AtomSetting.ImageAcq;
using System.Windows;
using DALMELIO.Core;
using System.ComponentModel;
using System.Windows.Threading;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    /// <summary>
    /// Interaction logic for AcqPreview.xaml
    /// </summary>
    public partial class AcqPreview : UserControl
    {
        private AcqPreviewViewModel _viewModel;

        /// <summary>
        /// Image that was current at the last change, kept so that its pending original load can be
        /// cancelled when another image becomes current.
        /// </summary>
        private ImageViewModelBase _lastCurrentImage;

        /// <summary>
        /// Created disabled with a 10 ms interval; CurrentImageChanged starts it.
        /// </summary>
        private readonly DispatcherTimer _timerUpdateZoom = new DispatcherTimer()
        {
            Interval = TimeSpan.FromMilliseconds(10),
            IsEnabled = false
        };

        /// <summary>
        /// Constructor
        /// </summary>
        public AcqPreview()
        {
            this.InitializeComponent();
        }

        private void SetAsNextMenuItem_Clicked(object sender, RoutedEventArgs e)
        {
            // The image is read from the menu item's DataContext; clicks on items bound to
            // anything else are ignored.
            if (sender is MenuItem menuItem &&
                menuItem.DataContext is ImageViewModelBase image)
            {
                this.ViewModel?.SetAsNextImage(image);
            }
        }

        private void ImageList_CleanUpVirtualizedItem(object sender, CleanUpVirtualizedItemEventArgs e)
        {
            // Runs when the virtualizing list discards an item container, so a thumbnail still
            // loading for an off-screen image is cancelled.
            if (e.Value is ImageViewModelBase image)
            {
                image.CancelLoadThumbnail();
            }
        }

        private void image_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!(sender is FrameworkElement ctrlBox))
                return;

            var pt = e.GetPosition(ctrlBox);
            // The position is truncated to whole units of the control, so (12.7, 40.2) becomes
            // (12, 40), and it is sent with the control's rendered size.
            int x = (int)pt.X;
            int y = (int)pt.Y;
            this.ViewModel.SetPixelInfo(x, y, ctrlBox.ActualWidth, ctrlBox.ActualHeight);
        }

        /// <summary>
        /// Get or set viewmodel
        /// </summary>
        public AcqPreviewViewModel ViewModel
        {
            get
            {
                // Caches the DataContext cast to the view model type; the result is null while the
                // DataContext is some other type.
                if (this._viewModel == null)
                {
                    this._viewModel = this.DataContext as AcqPreviewViewModel;
                }
                return this._viewModel;
            }
            set
            {
                if (this._viewModel != value)
                {
                    if (this._viewModel != null)
                    {
                        // PropertyChangedEventManager holds this control weakly. The old model's
                        // handler is removed so that its CurrentImage changes stop reaching this
                        // control.
                        PropertyChangedEventManager.RemoveHandler(this._viewModel, CurrentImageChanged, nameof(AcqPreviewViewModel.CurrentImage));
                    }

                    this._viewModel = value;
                    this.DataContext = value;

                    PropertyChangedEventManager.AddHandler(value, CurrentImageChanged, nameof(AcqPreviewViewModel.CurrentImage));
                }
            }
        }

        private void CurrentImageChanged(object sender, PropertyChangedEventArgs e)
        {
            _timerUpdateZoom.Start();

            _lastCurrentImage?.CancelLoadOriginal();
            _lastCurrentImage = ViewModel?.CurrentImage;
        }

        private void ResultUI_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                PropertyChangedEventManager.RemoveHandler(ViewModel, CurrentImageChanged, nameof(AcqPreviewViewModel.CurrentImage));
            }
            this.DataContext = null;
        }
    }
}
