/*
 * Stores the device ID, input bit index, timeout, timeout switch and wait mode for an IO wait
 * step, and maps each one to an attribute of the XML setting element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{
    /// <summary>
    /// 通讯设备WaitIO配置类
    /// </summary>
    public class AtomWaitIOSetting : AtomHaveDeviceSetting
    {
        #region Seg

        private const string SegIOAddress = "IOAddress";
        private const string SegTargetValue = "TargetValue";  //设备读出的数值
        private const string SegTimeout = "Timeout";
        private const string SegEnableTimeout = "EnableTimeout";
        private const string SegWaitIOMode = "WaitIOMode";

        #endregion

        private string _IOAddress;
        /// <summary>
        /// IO bit
        /// </summary>
        public string IOAddress
        {
            get { return _IOAddress; }
            set { _IOAddress = value; }
        }

        public WaitIOMode Mode { get; set; }

        /// <summary>
        /// The defaults of 2000 and enabled apply only to newly created settings; DoDeserialize
        /// overwrites both from attributes without passing a fallback.
        /// </summary>
        public int Timeout { get; set; } = 2000;

        public bool EnableTimeOut { get; set; } = true;

        public AtomWaitIOSetting()
        {
            DeviceID = string.Empty;
            IOAddress = string.Empty;
        }

        protected override void DoDeserialize(XElement ele)
        {
            DeviceID = XmlHelper.GetAttributeValue<string>(ele, SegDeviceID);
            _IOAddress = XmlHelper.GetAttributeValue<string>(ele, SegIOAddress);//传入的是bit
            Timeout = XmlHelper.GetAttributeValue<int>(ele, SegTimeout);
            EnableTimeOut = XmlHelper.GetAttributeValue<bool>(ele, SegEnableTimeout);
            // Only the mode is read with an explicit fallback, WaitIOMode.High.
            Mode = XmlHelper.GetAttributeValue(ele, SegWaitIOMode, WaitIOMode.High);
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegDeviceID, DeviceID);
            ele.SetAttributeValue(SegIOAddress, IOAddress);    //传入的是bit
            ele.SetAttributeValue(SegTimeout, Timeout);
            ele.SetAttributeValue(SegEnableTimeout, EnableTimeOut);
            // The enum goes through SetAttributeValue, which stores its text form, so the
            // attribute holds the mode's name.
            ele.SetAttributeValue(SegWaitIOMode, Mode);
            return ele;
        }
    }
}
