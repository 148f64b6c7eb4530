/*
 * Converts device groups between DeviceGroupEnum and the text labels used for them, with the two
 * switches mirroring each other so every listed label round-trips. Matching is exact and
 * case-sensitive, and two labels differ from the enum names: "3D" stands for Camera3D and
 * "AutoFake" for FakeDevice.
 */
namespace DALMELIO.Models.Base.Specific.Device
{
    public static class DeviceEnumExtensions
    {
        public static DeviceGroupEnum ConvertDeviceGroupFromString(string value)
        {
            switch (value)
            {
                case "Camera":
                    return DeviceGroupEnum.Camera;
                case "3D":
                    return DeviceGroupEnum.Camera3D;
                case "PLC":
                    return DeviceGroupEnum.PLC;
                case "Communication":
                    return DeviceGroupEnum.Communication;
                case "IOCard":
                    return DeviceGroupEnum.IOCard;
                case "Light":
                    return DeviceGroupEnum.Light;
                case "Lens":
                    return DeviceGroupEnum.Lens;
                case "AutoFake":
                    return DeviceGroupEnum.FakeDevice;
            }

            // Any other string, null included, yields None; for example "camera" in lower case
            // does not match "Camera".
            return DeviceGroupEnum.None;
        }

        public static string ConvertDeviceGroupToString(DeviceGroupEnum value)
        {
            switch (value)
            {
                case DeviceGroupEnum.Camera:
                    return "Camera";
                case DeviceGroupEnum.Camera3D:
                    return "3D";
                case DeviceGroupEnum.PLC:
                    return "PLC";
                case DeviceGroupEnum.Communication:
                    return "Communication";
                case DeviceGroupEnum.IOCard:
                    return "IOCard";
                case DeviceGroupEnum.Light:
                    return "Light";
                case DeviceGroupEnum.Lens:
                    return "Lens";
                case DeviceGroupEnum.FakeDevice:
                    return "AutoFake";
            }

            // None and any unlisted value give an empty string, which ConvertDeviceGroupFromString
            // maps back to None.
            return string.Empty;
        }
    }
}
