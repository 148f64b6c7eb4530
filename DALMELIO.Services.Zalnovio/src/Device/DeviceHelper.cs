/*
 * Keeps a two-way map between DeviceTypeEnum values and dotted string keys of the form
 * "Group.Name", filled by the static constructor and open to more entries through BuildMap. The
 * string side is what GetDeviceGroup reads: the text before the first dot picks the device group,
 * and GetFeatureCode then turns that group into a feature code. A lookup that misses returns a
 * fallback value, string.Empty or DeviceTypeEnum.Unknown, instead of throwing.
 */
namespace DALMELIO.Services.Zalnovio.Device
{
    using System;
    using System.Collections.Generic;
    using DALMELIO.Models.Base.Specific;
    using DALMELIO.Models.Base.Specific.Device;
    using DALMELIO.Models.Base.Specific.Enums;

    /// <summary>
    /// 设备辅助工具类
    /// </summary>
    public static class DeviceHelper
    {
        /// <summary>
        /// The C# static field initializers run before this body, so both dictionaries, though
        /// declared at the end of the class, already exist when these calls run; the body runs
        /// once, before any static member of the class is first used.
        /// </summary>
        static DeviceHelper()
        {
            // Keys are matched exactly as written, with the default case-sensitive string
            // comparer, and the part before the dot is the group prefix that GetDeviceGroup
            // extracts.
            InnerBuildMap(DeviceTypeEnum.CameraELLEVEL, "Camera.ELLEVEL");
            InnerBuildMap(DeviceTypeEnum.CameraBasler, "Camera.Basler");
            InnerBuildMap(DeviceTypeEnum.CameraCognex, "Camera.Cognex");
            InnerBuildMap(DeviceTypeEnum.CameraDorderixRobot, "Camera.DorderixRobot");
            InnerBuildMap(DeviceTypeEnum.CameraDorderixRobotPCIe, "Camera.DorderixRobotPCIe");
            InnerBuildMap(DeviceTypeEnum.CameraDorderixVision, "Camera.Dorderix");
            // The key string need not match the enum member name; ConvertDeviceTypeFromString must
            // be given the key text exactly as it is written here.
            InnerBuildMap(DeviceTypeEnum.CameraTalvoDor, "Camera.Huaray");
            InnerBuildMap(DeviceTypeEnum.CameraDALSA, "Camera.DALSA");
            InnerBuildMap(DeviceTypeEnum.CameraLinkHou, "Camera.LinkHou");
            InnerBuildMap(DeviceTypeEnum.CameraFlir, "Camera.Flir");
            InnerBuildMap(DeviceTypeEnum.CameraSpinnaker, "Camera.Spinnaker");
            InnerBuildMap(DeviceTypeEnum.CameraDo3Think, "Camera.Do3Think");
            InnerBuildMap(DeviceTypeEnum.CameraUVC, "Camera.UVC");
            InnerBuildMap(DeviceTypeEnum.CameraMindVision, "Camera.MindVision");
            InnerBuildMap(DeviceTypeEnum.CameraIKap, "Camera.IKap");
            InnerBuildMap(DeviceTypeEnum.CameraOPT, "Camera.OPT");

            InnerBuildMap(DeviceTypeEnum.Camera3DZendaDex, "3D.ZendaDex");
            InnerBuildMap(DeviceTypeEnum.Camera3DSSZN, "3D.SSZN");
            InnerBuildMap(DeviceTypeEnum.Camera3DLVM, "3D.LVM");
            InnerBuildMap(DeviceTypeEnum.Camera3DLMI, "3D.LMI");
            InnerBuildMap(DeviceTypeEnum.Camera3DObvoToS, "3D.ObvoToS");
            InnerBuildMap(DeviceTypeEnum.Camera3DZendaDexCustomized, "3D.ZendaDexCustomized");
            InnerBuildMap(DeviceTypeEnum.Camera3DKeyence, "3D.Keyence");
            InnerBuildMap(DeviceTypeEnum.Camera3DDorderixRobot, "3D.DorderixRobot");
            InnerBuildMap(DeviceTypeEnum.Camera3DPhoskey, "3D.Phoskey");
            InnerBuildMap(DeviceTypeEnum.Camera3DRVC, "3D.RVC");

            InnerBuildMap(DeviceTypeEnum.PLCKeyence, "PLC.Keyence");
            InnerBuildMap(DeviceTypeEnum.PLCSiemens, "PLC.Siemens");
            InnerBuildMap(DeviceTypeEnum.PLCInovance, "PLC.Inovance");
            InnerBuildMap(DeviceTypeEnum.PLCMitsubishi, "PLC.Mitsubishi");
            InnerBuildMap(DeviceTypeEnum.PLCOrmron, "PLC.Ormron");
            InnerBuildMap(DeviceTypeEnum.PLCBeckhoff, "PLC.Beckhoff");
            InnerBuildMap(DeviceTypeEnum.PLCAllenBradley, "PLC.AllenBradley");
            // The group comes from the key, not the enum name, so this type falls under the "PLC"
            // prefix.
            InnerBuildMap(DeviceTypeEnum.OpcUA, "PLC.OpcUA");
            InnerBuildMap(DeviceTypeEnum.PLCModBus, "PLC.ModBus");

            // Example: CommunicationTcp maps to "Communication.Tcp", whose group prefix is
            // "Communication".
            InnerBuildMap(DeviceTypeEnum.CommunicationCognexCC24, "Communication.CognexCC24");
            InnerBuildMap(DeviceTypeEnum.CommunicationSerialPort, "Communication.SerialPort");
            InnerBuildMap(DeviceTypeEnum.CommunicationTcp, "Communication.Tcp");
            InnerBuildMap(DeviceTypeEnum.CommunicationTcpStream, "Communication.TcpStream");
            InnerBuildMap(DeviceTypeEnum.CommunicationModbus, "Communication.Modbus");
            InnerBuildMap(DeviceTypeEnum.CommunicationNamedPipe, "Communication.Namedpipe");

            InnerBuildMap(DeviceTypeEnum.IOCardAdlink, "IOCard.Adlink");
            InnerBuildMap(DeviceTypeEnum.IOCardAdvantechIO, "IOCard.AdvantechIO");
            InnerBuildMap(DeviceTypeEnum.IOCardMivoLia, "IOCard.MivoLia");
            InnerBuildMap(DeviceTypeEnum.IOCardICPNASIO, "IOCard.ICPNASIO");
            InnerBuildMap(DeviceTypeEnum.IOCardKAGO, "IOCard.KAGO");
            InnerBuildMap(DeviceTypeEnum.IOCardPCIOCard, "IOCard.PCIOCard");
            InnerBuildMap(DeviceTypeEnum.IOCardLeadShineIO, "IOCard.LeadShine");


            InnerBuildMap(DeviceTypeEnum.LightELLEVEL, "Light.ELLEVELLight");
            InnerBuildMap(DeviceTypeEnum.LightCST, "Light.CST");
            InnerBuildMap(DeviceTypeEnum.LightLinkHou, "Light.LinkHou");
            InnerBuildMap(DeviceTypeEnum.LightOPT, "Light.OPT");
            InnerBuildMap(DeviceTypeEnum.LightJiaLi, "Light.JiaLi");
            InnerBuildMap(DeviceTypeEnum.LightVision, "Light.VisionLight");
            InnerBuildMap(DeviceTypeEnum.LightLux, "Light.Lux");

            InnerBuildMap(DeviceTypeEnum.LensOptics, "Lens.Optics");
            // This entry's prefix is "FakeDevice", which is not among the seven groups handled by
            // GetFeatureCode's cases, so the feature code for it depends on what the group
            // conversion returns.
            InnerBuildMap(DeviceTypeEnum.FakeDevice, "FakeDevice.FakeDevice");
        }

        /// <summary>
        /// 将设备类型转换为字符串Key
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public static string ConvertDeviceTypeToString(DeviceTypeEnum deviceType)
        {
            // A type that was never mapped gives string.Empty rather than null or an exception, so
            // callers must test for an empty key.
            return _map2.TryGetValue(deviceType, out string key) ? key : string.Empty;
        }

        /// <summary>
        /// 将字符串Key转换为设备类型
        /// </summary>
        /// <param name="deviceKey"></param>
        /// <returns></returns>
        public static DeviceTypeEnum ConvertDeviceTypeFromString(string deviceKey)
        {
            // An unmapped key gives DeviceTypeEnum.Unknown; a null key makes
            // Dictionary.TryGetValue throw ArgumentNullException instead of returning Unknown.
            return _map1.TryGetValue(deviceKey, out DeviceTypeEnum deviceType) ? deviceType : DeviceTypeEnum.Unknown;
        }

        /// <summary>
        /// 根据设备字符串得到设备分组
        /// </summary>
        /// <param name="deviceKey">设备名称字符串Key</param>
        /// <returns></returns>
        public static DeviceGroupEnum GetDeviceGroup(string deviceKey)
        {
            // Null or empty input is answered with DeviceInvaild before any splitting.
            if (string.IsNullOrEmpty(deviceKey))
            {
                return DeviceGroupEnum.DeviceInvaild;
            }
            // Empty pieces are dropped, so "Communication.Tcp" gives ["Communication", "Tcp"],
            // ".Tcp" gives ["Tcp"], and a key with no dot such as "Light" gives ["Light"]; a key
            // made only of dots gives an empty array and keys[0] then throws
            // IndexOutOfRangeException.
            string[] keys = deviceKey.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            string deviceGroupKey = keys[0];
            // Only the first piece is used, so "IOCard.KAGO" and "IOCard.PCIOCard" both resolve
            // through "IOCard".
            return DeviceEnumExtensions.ConvertDeviceGroupFromString(deviceGroupKey);
        }

        /// <summary>
        /// Maps each of the seven device groups one-to-one onto the feature code of the same name;
        /// every other value, DeviceInvaild included, throws.
        /// </summary>
        public static FeatureCodeType GetFeatureCode(DeviceGroupEnum deviceGroup)
        {
            switch (deviceGroup)
            {
                case DeviceGroupEnum.DeviceCamera:
                    return FeatureCodeType.DeviceCamera;
                case DeviceGroupEnum.DeviceThreeD:
                    return FeatureCodeType.DeviceThreeD;
                case DeviceGroupEnum.DevicePLC:
                    return FeatureCodeType.DevicePLC;
                case DeviceGroupEnum.DeviceComm:
                    return FeatureCodeType.DeviceComm;
                case DeviceGroupEnum.DeviceIOCard:
                    return FeatureCodeType.DeviceIOCard;
                case DeviceGroupEnum.DeviceLight:
                    return FeatureCodeType.DeviceLight;
                case DeviceGroupEnum.DeviceLens:
                    return FeatureCodeType.DeviceLens;
                default:
                    // Callers that may hold an invalid or unlisted group must check it first or
                    // catch NotSupportedException.
                    throw new NotSupportedException($"Not Support {deviceGroup}");
            }
        }

        /// <summary>
        /// 生成设备名称与设备类型映射
        /// </summary>
        private static void InnerBuildMap(DeviceTypeEnum deviceType, string deviceKey)
        {
            // Indexer assignment overwrites instead of throwing on duplicates, so remapping a type
            // to a new key updates _map2, but the old key stays in _map1 and still resolves to
            // that type.
            _map2[deviceType] = deviceKey;
            _map1[deviceKey] = deviceType;
        }

        /// <summary>
        /// 生成设备名称与设备类型映射
        /// </summary>
        public static void BuildMap(DeviceTypeEnum deviceType, string deviceKey)
        {
            // Lets code outside the class add or replace entries after the static constructor has
            // run, with the same overwrite behavior as the built-in entries.
            InnerBuildMap(deviceType, deviceKey);
        }

        /// <summary>
        /// _map1 goes from key to type and _map2 from type to key; InnerBuildMap writes both for
        /// every entry.
        /// </summary>
        private static Dictionary<string, DeviceTypeEnum> _map1 = new Dictionary<string, DeviceTypeEnum>();
        private static Dictionary<DeviceTypeEnum, string> _map2 = new Dictionary<DeviceTypeEnum, string>();
    }
}
