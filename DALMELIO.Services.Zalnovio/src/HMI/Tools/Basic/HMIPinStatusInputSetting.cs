/*
 * Holds the settings shared by pin status displays: which device to show, and whether to show the
 * device and info names. The three values round-trip as attributes on one Setting element.
 * Subclasses extend both serialization methods on top of this one.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.HMI;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    public abstract class HMIPinStatusInputSetting : HMIInputSettingBase
    {
        #region 常量

        private const string SegDeviceId = "DeviceId";
        private const string SegShowDeviceName = "ShowDeviceName";
        private const string SegShowInfoName = "ShowInfoName";
        #endregion

        public string DeviceId { get; set; }
        public bool ShowDeviceName { get; set; }
        public bool ShowInfoName { get; set; }

        public HMIPinStatusInputSetting()
        {

        }

        protected override void DoDeserialize(XElement ele)
        {
            // Both display flags load as false when their attributes are absent.
            DeviceId = ele.GetAttributeValue<string>(SegDeviceId);
            ShowDeviceName = ele.GetAttributeValue(SegShowDeviceName, false);
            ShowInfoName = ele.GetAttributeValue(SegShowInfoName, false);
        }

        protected override XElement DoSerialize()
        {
            // Subclasses call this method and append their own attributes to the returned element.
            var senum = new XElement(SegSetting);

            // A null DeviceId leaves the attribute off, since XElement.SetAttributeValue removes
            // an attribute whose value is null.
            senum.SetAttributeValue(SegDeviceId, DeviceId);
            senum.SetAttributeValue(SegShowDeviceName, ShowDeviceName);
            senum.SetAttributeValue(SegShowInfoName, ShowInfoName);

            return senum;
        }
    }
}
