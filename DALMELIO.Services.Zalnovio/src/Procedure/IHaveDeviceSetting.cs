/*
 * Marks a type that exposes the ID of its device.
 */
namespace DALMELIO.Services.Zalnovio.Procedure
{
    public interface IHaveDeviceSetting
    {
        /// <summary>
        /// 设备号
        /// </summary>
        string DeviceID { get;}
    }
}
