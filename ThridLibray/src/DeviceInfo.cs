/*
 * Holds one enumerated device's details in a mutable object exposed through IDeviceInfo, and
 * defines device-type flag constants. Every property reads or writes a single private field with
 * no validation or conversion, so values stay exactly as the caller sets them. The int DeviceType
 * and the UInt32 DeviceTypeEx are stored in separate fields, and neither setter touches the other.
 */
using System;
using System.Runtime.InteropServices;
using Melnonex.LConv;


namespace ThridLibray
{
    /// <summary>
    /// Plain holder for enumeration results. The LPWStr attributes mark the strings as
    /// wide-character when this type is marshaled.
    /// </summary>
    class DeviceInfo : IDeviceInfo
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_Name;
        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_Key;
        private int m_Index;
        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strVendor;
        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strModel;
        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strVersion;
        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strSerialNumber;
        [MarshalAs(UnmanagedType.LPWStr)]
        private string m_strManufactureInfo;
        private int m_nDeviceType;
        /// <summary>
        /// Kept apart from m_nDeviceType, so writing DeviceTypeEx leaves DeviceType unchanged and
        /// the two can disagree if only one is filled.
        /// </summary>
        private UInt32 m_enDeviceType;

        /// <summary>
        /// 大华相机设备对象的hash码（32位字符串的Unicode编码表示）
        /// </summary>
        public string Key
        {
            get
            {
                return this.m_Key;
            }
            set
            {
                this.m_Key = value;
            }
        }

        /// <summary>
        /// 设备厂商信息
        /// </summary>
        public string Vendor
        {
            get
            {
                return this.m_strVendor;
            }
            set
            {
                this.m_strVendor = value;
            }
        }

        /// <summary>
        /// 设备型号
        /// </summary>
        public string Model
        {
            get
            {
                return this.m_strModel;
            }
            set
            {
                this.m_strModel = value;
            }
        }

        /// <summary>
        /// 设备内部软件版本
        /// </summary>
        public string Version
        {
            get
            {
                return this.m_strVersion;
            }
            set
            {
                this.m_strVersion = value;
            }
        }

        /// <summary>
        /// 设备序列号
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return this.m_strSerialNumber;
            }
            set
            {
                this.m_strSerialNumber = value;
            }
        }

        /// <summary>
        /// 设备类型：0-GigEDevice，1-UsbDevice，2-CMLDevice，3-CXPDevice，4-PcieDevice
        /// </summary>
        public int DeviceType
        {
            // These codes run from 0 to 4 in sequence, unlike the bit flags in the DeviceType
            // class below. For example, UsbDevice is 1 here while DEVICE_TYPE_U3V is 2, so values
            // from one scheme cannot be tested against the other.
            get
            {
                return this.m_nDeviceType;
            }
            set
            {
                this.m_nDeviceType = value;
            }
        }

        /// <summary>
        /// 扩展的设备类型
        /// </summary>
        public UInt32 DeviceTypeEx
        {
            get
            {
                return this.m_enDeviceType;
            }
            set
            {
                this.m_enDeviceType = value;
            }
        }

        /// <summary>
        /// 设备生产厂家信息
        /// </summary>
        public string ManufactureInfo
        {
            get
            {
                return this.m_strManufactureInfo;
            }
            set
            {
                this.m_strManufactureInfo = value;
            }
        }

        /// <summary>
        /// Fields keep their defaults, so until they are set the string properties return null and
        /// Index and both type properties return 0.
        /// </summary>
        public DeviceInfo()
        {
        }

        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
            }
        }
        /// <summary>
        /// Any int is accepted, including negative values, and nothing checks it against a device
        /// count.
        /// </summary>
        public int Index
        {
            get
            {
                return this.m_Index;
            }
            set
            {
                this.m_Index = value;
            }
        }
    }

	/// <summary>
	/// enDeviceType
	/// </summary>
	public class DeviceType
	{
		/// <summary>
		/// Zero has no bits set, so a bitwise AND test can never detect it, and it can only be
		/// matched by equality.
		/// </summary>
		public const UInt32 DEVICE_TYPE_UNKNOWN = 0x00000000;
		/// <summary>
		/// Each known type is a distinct power of two, so flags combine with OR: GIGE | U3V gives
		/// 0x00000003, and an AND with 0x00000002 recovers U3V.
		/// </summary>
		public const UInt32 DEVICE_TYPE_GIGE = 0x00000001;
		public const UInt32 DEVICE_TYPE_U3V = 0x00000002;
		public const UInt32 DEVICE_TYPE_CL = 0x00000004;
		public const UInt32 DEVICE_TYPE_PCIE = 0x00000008;
		/// <summary>
		/// Every bit is set, so an AND of this value with any single flag, for example 0x00000004,
		/// returns that flag unchanged.
		/// </summary>
		public const UInt32 DEVICE_TYPE_ALL = 0xffffffff;
	}
}
