/*
 * 3D camera device contract that reads a height map, with a default timeout of 20000, and reports
 * ongoing acquisition.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// 基于输出结果类型的三维相机的设备接口。
    /// </summary>
    public interface ICamera3D : IDevice, ILicenseData, ISerialize
    {
        IOperationResult<IZMapData> ReadZMap(int height, int timeout = 20000);
        bool IsAcqDataOngoing { get; }
    }
}
