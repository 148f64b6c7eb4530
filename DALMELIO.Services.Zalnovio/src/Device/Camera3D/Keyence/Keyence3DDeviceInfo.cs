/*
 * Holds a Keyence 3D camera's IP, ports, device id and index, which the visitor fills in before
 * creating the device.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.Camera3D.Keyence;

public class Keyence3DDeviceInfo : IVPCamera3DInfo
{
    public int Index { get; set; }

    public string IP { get; set; }
    public int Port { get; set; }
    public int HighSpeedPort { get; set; }
    public int DeviceId { get; set; }
    public Keyence3DDeviceInfo(string ip)
    {
        IP = ip;
    }
    public override string ToString()
    {
        return $"Keyence3D IP={IP},Port={Port}";
    }
}
