/*
 * Holds the state an image view binds to: the current bitmap, the zoom, the pan offsets and a zoom
 * mode, plus commands for display options. The fit-to-container and original-size commands only
 * switch ZoomMode. The fit-screen, cross and mouse-location handlers are empty virtual hooks.
 * Bitmaps are pushed in through UpdateImage from any thread.
 */
using DALMELIO.Core;
using DALMELIO.Infrastructure.Commands;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.ViewModels.Device
{
    public class ImageDisplayViewModel : ViewModel
    {
        private readonly IImageService _imageService;

        /// <summary>
        /// Zoom starts at 1 and the translations at 0; their setters notify only on change.
        /// </summary>
        private double _zoom = 1;
        private ZoomMode _zoomMode;
        private double _translateX;
        private double _translateY;

        private IImageSource _tempImageSource;

        private IBitmap _bitmap;
        public IBitmap Bitmap
        {
            get => _bitmap;
            // Only UpdateImage sets the bitmap, and a notification fires only when a different
            // instance arrives.
            private set
            {
                if (_bitmap != value)
                {
                    _bitmap = value;
                    RaisePropertyChanged(nameof(Bitmap));
                }
            }
        }

        public double TranslateX
        {
            get => _translateX;
            set
            {
                if (_translateX != value)
                {
                    _translateX = value;
                    RaisePropertyChanged(nameof(TranslateX));
                }
            }
        }

        public double TranslateY
        {
            get => _translateY;
            set
            {
                if (_translateY != value)
                {
                    _translateY = value;
                    RaisePropertyChanged(nameof(TranslateY));
                }
            }
        }

        public double Zoom
        {
            get => _zoom;
            set
            {
                if (_zoom != value)
                {
                    _zoom = value;
                    RaisePropertyChanged(nameof(Zoom));
                }
            }
        }

        public ZoomMode ZoomMode
        {
            get => _zoomMode;
            set
            {
                // Raises the notification even when the mode is unchanged, so pressing
                // fit-to-container twice still notifies the view again.
                _zoomMode = value;
                RaisePropertyChanged(nameof(ZoomMode));
            }
        }

        public ToggleCommand ShowMouseLocationCommand { get; }
        public ToggleCommand ShowCrossCommand { get; }
        public ButtonCommand FitContainerCommand { get; }
        public ButtonCommand ResetSizeCommand { get; }
        public ButtonCommand FitScreenCommand { get; }

        public ImageDisplayViewModel()
        {
            _imageService = ServiceManager.Instance.GetService<IImageService>();
            _tempImageSource = _imageService.CreateImageSource(null);

            ShowMouseLocationCommand = new ToggleCommand("Camera.ShowMouseLocation", OnShowMouseLocationCommandExecuted);
            ShowCrossCommand = new ToggleCommand("Camera.ShowCross", OnShowCrossCommandExecuted);
            FitContainerCommand = new ButtonCommand("Camera.FitContainer", OnFitContainerCommandExecuted);
            FitScreenCommand = new ButtonCommand("Camera.FitScreen", OnFitScreenCommandExecuted);
            ResetSizeCommand = new ButtonCommand("Camera.OriginalSize", OnResetSizeCommandExecuted);
        }

        /// <summary>
        /// Empty here; derived classes can override it to react to fit-screen.
        /// </summary>
        protected virtual void OnFitScreenCommandExecuted(object obj)
        {

        }

        protected virtual void OnResetSizeCommandExecuted(object obj)
        {
            ZoomMode = ZoomMode.Original;
        }

        protected virtual void OnFitContainerCommandExecuted(object obj)
        {
            ZoomMode = ZoomMode.Fill;
        }

        /// <summary>
        /// Both toggle handlers do nothing in this class; derived classes can override them.
        /// </summary>
        protected virtual void OnShowCrossCommandExecuted(object obj)
        {
        }

        protected virtual void OnShowMouseLocationCommandExecuted(object obj)
        {
        }

        /// <summary>
        /// Does nothing, while RestoreLayout always sets Fill, so a restore does not bring back an
        /// earlier zoom or pan.
        /// </summary>
        public void BackupLayout()
        {
        }

        public void RestoreLayout()
        {
            ZoomMode = ZoomMode.Fill;
        }

        public void UpdateImage(IBitmap bitmap)
        {
            if (ServiceManager.MainDispatcher.CheckAccess())
            {
                Bitmap = bitmap;
            }
            else
            {
                // Off the UI thread, the method calls itself synchronously through the dispatcher,
                // so the caller waits until the bitmap is set on the UI thread.
                ServiceManager.MainDispatcher.Invoke(UpdateImage, bitmap);
            }
        }
    }
}
