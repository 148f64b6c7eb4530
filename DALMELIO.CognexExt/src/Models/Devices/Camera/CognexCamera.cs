/*
 * Adapts the generic CameraBase to Cognex VisionPro. It declares ICogImage as its received data
 * type and supplies a Cognex setting object and visitor through the base class factory overrides.
 * Incoming IImageData is converted to ICogImage before the data-received event is raised.
 */
using System;
using DALMELIO.Core;
using DALMELIO.CognexExt.Models.Devices.Camera;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Device.Visitors;
using DALMELIO.Services.Zalnovio.Device.Camera;

namespace DALMELIO.CognexExt.Models.Devices.Camera
{
	/// <summary>
	/// VP视觉相机
	/// </summary>
	public class CognexCamera : CameraBase, ICognexCamera
    {
        public override Type ReceiveDataType => typeof(Cognex.VisionPro.ICogImage);
        public CognexCamera() :
                    base("Cognex")
        {
        }
        
        public override DeviceTypeEnum DeviceType => DeviceTypeEnum.CameraCognex;

        protected override CameraSettingBase CreateCameraSetting()
        {
            return new CognexCameraSettting();
        }

        protected override ICameraVisitor CreateCameraVisitor()
        {
            return new CognexCameraVisitor(this);
        }

        public override void RaiseDataReceivedEvent(IImageData imageData, int index)
        {
            // The conversion happens first so subscribers receive the type that ReceiveDataType
            // declares, tagged as IVPImage.
            var image = IImageDataExtensions.ToICogImage(imageData);
            OnDataReceivedEvent(new DataReceivedEventArgs(
                image, index, ReceiveDataTypeEnum.IVPImage ));
        }
    }
}
