/*
 * Device interface kinds, each with a Chinese display description.
 */
using System.ComponentModel;

namespace DVPCameraType
{
    /// <summary>
    /// The hex values are 0, 10, 20, 30, 40 and 100 in decimal.
    /// </summary>
    public enum dvpDeviceType
    {
        [Description("未知类型")]
        DEVICE_TYPE_UNKNOWN = 0,
        [Description("USB2.0接口的相机")]
        DEVICE_TYPE_USB2_CAMERA = 0xA,
        [Description("USB3.0接口的相机")]
        DEVICE_TYPE_USB3_CAMERA = 0x14,
        [Description("千兆网接口的相机")]
        DEVICE_TYPE_GLAN_CAMERA = 0x1E,
        [Description("万兆网接口的相机")]
        DEVICE_TYPE_XGIGE_CAMERA = 0x28,
        [Description("万兆网采集卡")]
        DEVICE_TYPE_XGIGE_GRABBER = 0x64,
    };

}
