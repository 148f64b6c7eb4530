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
        static DeviceHelper()
        {
            // Each call fills both directions of the lookup, and a later call with the same enum
            // value or key overwrites the earlier entry.
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_ELLEVEL, "Camera.ELLEVEL");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_BASLER, "Camera.Basler");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_COGNEX, "Camera.Cognex");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_HIKROBOT, "Camera.DorderixRobot");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_HIKROBOT_P_CIE, "Camera.DorderixRobotPCIe");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_DORDERIX, "Camera.Dorderix");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_HUARAY, "Camera.Huaray");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_DALSA, "Camera.DALSA");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_LINK_HOU, "Camera.LinkHou");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_FLIR, "Camera.Flir");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_SPINNAKER, "Camera.Spinnaker");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_DO3THINK, "Camera.Do3Think");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_UVC, "Camera.UVC");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_MINDVISION, "Camera.MindVision");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_IKAP, "Camera.IKap");
            InnerBuildMap(DeviceTypeEnum.DVT_CAM_OPT, "Camera.OPT");

            InnerBuildMap(DeviceTypeEnum.DVT_SCANNER_SMART_RAY, "3D.ZendaDex");
            // The PLC-named enum value is mapped under the 3D group key, so GetDeviceGroup reports
            // it as 3D.
            InnerBuildMap(DeviceTypeEnum.DVT_PLC_SSZN, "3D.SSZN");
            InnerBuildMap(DeviceTypeEnum.DVT_SCANNER_LVM, "3D.LVM");
            InnerBuildMap(DeviceTypeEnum.DVT_SCANNER_LMI, "3D.LMI");
            InnerBuildMap(DeviceTypeEnum.DVT_3DSCANNER_ObvoToS, "3D.ObvoToS");
            InnerBuildMap(DeviceTypeEnum.DVT_3DSCANNER_SMART_RAY_CUSTOMIZED, "3D.ZendaDexCustomized");
            InnerBuildMap(DeviceTypeEnum.DVT_3DSCANNER_KEYENCE, "3D.Keyence");
            InnerBuildMap(DeviceTypeEnum.DVT_3DSCANNER_HIKROBOT, "3D.DorderixRobot");
            InnerBuildMap(DeviceTypeEnum.DVT_SCANNER_PHOSKEY, "3D.Phoskey");
            InnerBuildMap(DeviceTypeEnum.DVT_3DSCANNER_RVC, "3D.RVC");

            InnerBuildMap(DeviceTypeEnum.DVT_PLC_KEYENCE, "PLC.Keyence");
            InnerBuildMap(DeviceTypeEnum.DVT_PLC_SIEMENS, "PLC.Siemens");
            InnerBuildMap(DeviceTypeEnum.DVT_PLC_INOVANCE, "PLC.Inovance");
            InnerBuildMap(DeviceTypeEnum.DVT_PLC_MITSUBISHI, "PLC.Mitsubishi");
            // The key is "PLC.Ormron", and ConvertDeviceTypeFromString needs exactly this
            // spelling, because lookups are exact and case-sensitive.
            InnerBuildMap(DeviceTypeEnum.DVT_PLC_OMRON, "PLC.Ormron");
            InnerBuildMap(DeviceTypeEnum.DVT_PLC_BECKHOFF, "PLC.Beckhoff");
            InnerBuildMap(DeviceTypeEnum.DVT_PLC_ALLEN_BRADLEY, "PLC.AllenBradley");
            InnerBuildMap(DeviceTypeEnum.DVT_PLC_OpcUa, "PLC.OpcUA");
            InnerBuildMap(DeviceTypeEnum.DVT_PLC_MODBUS, "PLC.ModBus");

            InnerBuildMap(DeviceTypeEnum.DVT_COM_COGNEXCC24, "Communication.CognexCC24");
            InnerBuildMap(DeviceTypeEnum.DVT_COM_SERIALPORT, "Communication.SerialPort");
            InnerBuildMap(DeviceTypeEnum.DVT_COM_TCP, "Communication.Tcp");
            InnerBuildMap(DeviceTypeEnum.DVT_COM_TCP_STREAM, "Communication.TcpStream");
            InnerBuildMap(DeviceTypeEnum.DVT_COM_MODBUS, "Communication.Modbus");
            InnerBuildMap(DeviceTypeEnum.DVT_COM_PIPE, "Communication.Namedpipe");

            InnerBuildMap(DeviceTypeEnum.DVT_IO_ADLINK, "IOCard.Adlink");
            InnerBuildMap(DeviceTypeEnum.DVT_IO_ADVANTECH, "IOCard.AdvantechIO");
            InnerBuildMap(DeviceTypeEnum.DVT_IO_ZHOUCE, "IOCard.MivoLia");
            InnerBuildMap(DeviceTypeEnum.DVT_IO_ICP, "IOCard.ICPNASIO");
            InnerBuildMap(DeviceTypeEnum.DVT_IO_KAGO, "IOCard.KAGO");
            InnerBuildMap(DeviceTypeEnum.DVT_IO_PCIOCARD, "IOCard.PCIOCard");
            InnerBuildMap(DeviceTypeEnum.DVT_IO_LeadShine, "IOCard.LeadShine");


            InnerBuildMap(DeviceTypeEnum.DVT_LGT_ELLEVEL, "Light.ELLEVELLight");
            InnerBuildMap(DeviceTypeEnum.DVT_LGT_CST, "Light.CST");
            InnerBuildMap(DeviceTypeEnum.DVT_LGT_LINKHOU, "Light.LinkHou");
            InnerBuildMap(DeviceTypeEnum.DVT_LGT_OPT, "Light.OPT");
            InnerBuildMap(DeviceTypeEnum.DVT_LGT_JIALI, "Light.JiaLi");
            InnerBuildMap(DeviceTypeEnum.DVT_LGT_VLight, "Light.VisionLight");
            InnerBuildMap(DeviceTypeEnum.DVT_LGT_Lux, "Light.Lux");

            InnerBuildMap(DeviceTypeEnum.DVT_LENS_OPTICS, "Lens.Optics");
            InnerBuildMap(DeviceTypeEnum.DVT_FAKEDEVICE, "FakeDevice.FakeDevice");
        }

        /// <summary>
        /// 将设备类型转换为字符串Key
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public static string ConvertDeviceTypeToString(DeviceTypeEnum deviceType)
        {
            // An unmapped type gives an empty string rather than throwing.
            return _map2.TryGetValue(deviceType, out string key) ? key : string.Empty;
        }

        /// <summary>
        /// 将字符串Key转换为设备类型
        /// </summary>
        /// <param name="deviceKey"></param>
        /// <returns></returns>
        public static DeviceTypeEnum ConvertDeviceTypeFromString(string deviceKey)
        {
            // A null key makes TryGetValue throw ArgumentNullException; any other unmapped key
            // gives DVT_UNKNOW.
            return _map1.TryGetValue(deviceKey, out DeviceTypeEnum deviceType) ? deviceType : DeviceTypeEnum.DVT_UNKNOW;
        }

        /// <summary>
        /// 根据设备字符串得到设备分组
        /// </summary>
        /// <param name="deviceKey">设备名称字符串Key</param>
        /// <returns></returns>
        public static DeviceGroupEnum GetDeviceGroup(string deviceKey)
        {
            if (string.IsNullOrEmpty(deviceKey))
            {
                return DeviceGroupEnum.DeviceInvaild;
            }
            // The group is the text before the first dot, so "Camera.Basler" gives "Camera".
            string[] keys = deviceKey.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
            // A key made only of dots splits to an empty array, so this throws
            // IndexOutOfRangeException.
            string deviceGroupKey = keys[0];
            return DeviceEnumExtensions.ConvertDeviceGroupFromString(deviceGroupKey);
        }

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
                    // FakeDevice and invalid groups have no feature code and throw here.
                    throw new NotSupportedException($"Not Support {deviceGroup}");
            }
        }

        /// <summary>
        /// 生成设备名称与设备类型映射
        /// </summary>
        private static void InnerBuildMap(DeviceTypeEnum deviceType, string deviceKey)
        {
            _map2[deviceType] = deviceKey;
            _map1[deviceKey] = deviceType;
        }

        /// <summary>
        /// 生成设备名称与设备类型映射
        /// </summary>
        public static void BuildMap(DeviceTypeEnum deviceType, string deviceKey)
        {
            // Lets callers register extra device types after the built-in set; this is
            // unsynchronised, so it is not safe alongside concurrent lookups.
            InnerBuildMap(deviceType, deviceKey);
        }

        /// <summary>
        /// These fields are declared after the static constructor but are initialised before it
        /// runs, because field initialisers execute first.
        /// </summary>
        private static Dictionary<string, DeviceTypeEnum> _map1 = new Dictionary<string, DeviceTypeEnum>();
        private static Dictionary<DeviceTypeEnum, string> _map2 = new Dictionary<DeviceTypeEnum, string>();
    }
}
