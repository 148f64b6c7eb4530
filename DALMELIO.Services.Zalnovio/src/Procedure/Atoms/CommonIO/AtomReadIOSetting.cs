/*
 * Stores the device ID and the input's bit index, as text, for the read-IO step, and maps both to
 * attributes of the XML setting element.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO
{

    /// <summary>
    /// 通讯设备ReadIO配置类
    /// </summary>
    public class AtomReadIOSetting : AtomHaveDeviceSetting
    {
        #region Seg
        private const string SegIOAddress = "IOAddress";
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

        public AtomReadIOSetting()
        {
            // Both start empty, so an unconfigured step fails Validate's address check instead of
            // holding null.
            DeviceID = string.Empty;
            IOAddress = string.Empty;
        }

        protected override  void DoDeserialize(XElement ele)
        {
            DeviceID = XmlHelper.GetAttributeValue<string>(ele, SegDeviceID);
            _IOAddress = XmlHelper.GetAttributeValue<string>(ele, SegIOAddress);//传入的是bit
        }

        protected override  XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegDeviceID, DeviceID);
            // Uses the same attribute names that DoDeserialize reads, so the two round-trip.
            ele.SetAttributeValue(SegIOAddress, IOAddress);    //传入的是bit
            return ele;
        }
    }
}
