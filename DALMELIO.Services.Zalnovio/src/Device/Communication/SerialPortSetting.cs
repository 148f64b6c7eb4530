using System.IO.Ports;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Device;
using xml = System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Device.Communication
{
    /// <summary>
    /// 串口配置类
    /// 包含串口的物理参数配置和工作模式设置
    /// 支持序列化到XML配置文件和从XML配置文件加载
    /// </summary>
    public class SerialPortSetting : DeviceInputSettingBase, ISerialSetting
    {
        /// <summary>
        /// 串口名称属性名
        /// </summary>
        private const string SegPortName = "PortName";
        /// <summary>
        /// 波特率属性名
        /// </summary>
        private const string SegBaudRate = "BaudRate";
        /// <summary>
        /// 数据位属性名
        /// </summary>
        private const string SegDataBits = "DataBits";
        /// <summary>
        /// 校验位属性名
        /// </summary>
        private const string SegParity = "Parity";
        /// <summary>
        /// 停止位属性名
        /// </summary>
        private const string SegStopBits = "StopBits";
        /// <summary>
        /// DTR信号属性名
        /// </summary>
        private const string SegDtr = "Dtr";
        /// <summary>
        /// 同步读取属性名
        /// </summary>
        private const string SegSyncRead = "SyncRead";

        /// <summary>
        /// 串口名称（如 COM1, COM2 等）
        /// </summary>
        public string PortName { get; set; }

        /// <summary>
        /// 波特率（通信速率，单位：bps，如 9600, 19200, 115200）
        /// </summary>
        public int BaudRate { get; set; } = 19200;

        /// <summary>
        /// 数据位（每个字符的数据位数，通常为 7 或 8）
        /// </summary>
        public int DataBits { get; set; } = 8;

        /// <summary>
        /// 停止位（None, One, Two, OnePointFive）
        /// </summary>
        public StopBits StopBits { get; set; } = StopBits.One;

        /// <summary>
        /// 校验位（None, Odd, Even, Mark, Space）
        /// </summary>
        public Parity Parity { get; set; }

        /// <summary>
        /// 数据端就绪标志（Data Terminal Ready）
        /// </summary>
        public bool Dtr { get; set; }

        /// <summary>
        /// 是否同步读取（true = 同步，false = 异步）
        /// </summary>
        public bool SyncRead { get; set; }

        /// <summary>
        /// 从 XML 元素反序列化参数
        /// 实现 DeviceInputSettingBase的抽象方法
        /// </summary>
        /// <param name="ele">包含配置数据的 XML 元素</param>
        protected override void DoDeserialize(xml.XElement ele)
        {
            // Each missing attribute falls back to the same default that the property initializer
            // and OnReset use. Keep all three in step so a partial file loads the same values as a
            // fresh object.
            PortName = XmlHelper.GetAttributeValue(ele, SegPortName, string.Empty);
            BaudRate = XmlHelper.GetAttributeValue(ele, SegBaudRate, 19200);
            DataBits = XmlHelper.GetAttributeValue(ele, SegDataBits, 8);
            StopBits = XmlHelper.GetAttributeValue(ele, SegStopBits, StopBits.One);
            Parity = XmlHelper.GetAttributeValue(ele, SegParity, Parity.None);
            Dtr = XmlHelper.GetAttributeValue(ele, SegDtr, false);
            SyncRead = XmlHelper.GetAttributeValue(ele, SegSyncRead, false);
        }

        /// <summary>
        /// 将参数序列化为 XML 元素
        /// 实现基类的抽象方法
        /// </summary>
        /// <returns>包含配置数据的 XML 元素</returns>
        protected override xml.XElement DoSerialize()
        {
            // SegSetting comes from the base class. DoDeserialize reads attributes from the
            // element it is given, so the element name and these attribute names must match for a
            // saved setting to load again.
            xml.XElement ele = new xml.XElement(SegSetting);
            ele.SetAttributeValue(SegPortName, PortName);
            ele.SetAttributeValue(SegBaudRate, BaudRate);
            ele.SetAttributeValue(SegDataBits, DataBits);
            // Enums are written by name, for example "One" or "Even". The matching read on load
            // depends on these names, so renaming a StopBits or Parity member breaks older files.
            ele.SetAttributeValue(SegStopBits, StopBits);
            ele.SetAttributeValue(SegParity, Parity);
            ele.SetAttributeValue(SegDtr, Dtr);
            ele.SetAttributeValue(SegSyncRead, SyncRead);
            return ele;
        }

        /// <summary>
        /// 重置参数为默认值
        /// </summary>
        protected override void OnReset()
        {
            // PortName is not cleared here, so a reset keeps the chosen port and restores only the
            // line parameters.
            base.OnReset();
            BaudRate = 19200;
            DataBits = 8;
            StopBits = StopBits.One;
            Parity = Parity.None;
            Dtr = false;
            SyncRead = false;
        }
    }
}
