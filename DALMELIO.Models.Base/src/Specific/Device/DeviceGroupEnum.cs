namespace DALMELIO.Models.Base.Specific.Device
{
    /// <summary>
    /// Kind of a device. The device key starts with the group name, e.g. "Camera.Basler".
    /// The Device* names are the same groups as used by the licence feature codes.
    /// </summary>
    public enum DeviceGroupEnum
    {
        None = 0,
        Camera,
        Camera3D,
        PLC,
        Communication,
        IOCard,
        Light,
        Lens,
        FakeDevice,
        Motion,
        RobotArm,
        SerialPort,
        RcsApp,
        Device,
        NONE = None,
        DeviceInvaild = None,
        DeviceCamera = Camera,
        DeviceThreeD = Camera3D,
        DevicePLC = PLC,
        DeviceComm = Communication,
        DeviceIOCard = IOCard,
        IoCard = IOCard,
        DeviceLight = Light,
        LIGHT = Light,
        LightCtrl = Light,
        DeviceLens = Lens,
        Fake = FakeDevice,
    }
}
