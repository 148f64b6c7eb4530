/*
 * Extends the base camera settings view model. It relabels the gain and gamma fields and gives
 * them three digits, and converts IICogImage image data to bitmaps through ICogService. Its
 * control-state update locks fields by connection, grabbing and runtime state, drops Mono10 and
 * Mono12 pixel formats, and shows Transform only for some formats.
 */
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Presentation.ViewModels.Device.Camera;
using DALMELIO.Presentation.ViewModels.Property;

namespace DALMELIO.CognexExt.ViewModels.DeviceSetting
{
    public class CognexCameraViewModel : CameraViewModelBase
    {
        private readonly ICogService _cogImageService;

        public CognexCameraViewModel(ICamera deviceEntity) : base(deviceEntity)
        {
            Gain.Description = "Camera.Cognex.Gain";
            Gamma.Description = "Camera.Cognex.Gamma";

            // Resolved once at construction; IImageDataToIBitmap depends on it for every
            // IICogImage frame.
            _cogImageService = ServiceManager.Instance.GetService<ICogService>();

            Gain.NumberOfDigits = 3;
            Gamma.NumberOfDigits = 3;
            ReConnectGroup.IsEnabled = true;
        }

        /// <summary>
        /// IICogImage data is converted in two steps, first to a cog image and then to a bitmap;
        /// any other type goes to the base conversion.
        /// </summary>
        protected override IBitmap IImageDataToIBitmap(IImageData imageData)
        {
            if (imageData.Type == ImageType.IICogImage)
            {
                var cogImage = _cogImageService.ImageDataToICogImage(imageData);
                return _cogImageService.ICogImageToBitmap(cogImage);
            }

            return base.IImageDataToIBitmap(imageData);
        }

        public override void UpdateControlState()
        {
            base.UpdateControlState();

            ReConnectInterval.IsEnabled = !IsRuntime;
            ReConnectTimes.IsEnabled = !IsRuntime;

            var isOpen = Visitor.IsOpen;
            var isConnected = Visitor.IsConnected;
            var isGrabbing = Visitor.IsGrabbing;

            this.PixelFormat.IsEnabled = !isConnected && !isGrabbing && !IsRuntime;
            this.SN.IsEnabled = !isConnected && !IsRuntime;

            // Walks backwards so that a removal does not shift items not yet visited; this runs on
            // every control-state update.
            for (int i = this.PixelFormat.Items.Count - 1; i >= 0; i--)
            {
                if (this.PixelFormat.Items[i].Contains("(Mono10") || this.PixelFormat.Items[i].Contains("(Mono12"))
                {
                    this.PixelFormat.RemoveItem(this.PixelFormat.Items[i]);
                }
            }

            if (!string.IsNullOrEmpty(this.PixelFormat.SelectedItem))
            {
                // A selection containing "(Mono)", or no "Mono" at all, shows Transform, and any
                // other Mono entry hides it; with no selection the visibility is left as it was.
                var isVisible = this.PixelFormat.SelectedItem.Contains("(Mono)") || !this.PixelFormat.SelectedItem.Contains("Mono");

                this.Transform.IsVisible = isVisible;
            }
        }
    }

}
