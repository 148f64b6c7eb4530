/*
 * Carries the original tool info, device type and device group alongside a fake device.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public interface IFakeDevice
    {
        ToolInfo OriginalToolInfo { get; set; }

        DeviceTypeEnum OriginalDeviceType { get; }

        DeviceGroupEnum OriginalDeviceGroup { get; }
    }
}
