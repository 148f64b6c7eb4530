/*
 * Visitor for a 3D camera that reads height maps with a default timeout of 20000 and refreshes its
 * camera list. It also carries the DataCallback event and Raise method of
 * IDeviceDataMessageCallback.
 */
using DALMELIO.Models.Base.Specific.Device.Visitors;

namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// 三维相机的设备接口的访问器
    /// </summary>
    public interface ICamera3DVisitor : IDeviceVisitor, IDeviceDataMessageCallback
    {
        IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000);
        void UpdateCameras();
    }
}
