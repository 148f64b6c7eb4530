/*
 * Holds the data-stream atom's device ID, trigger mode and match header, and stores them as
 * attributes of one setting element. Device is not cached: each read searches the device service
 * for the stored ID and yields null when nothing matches, including with the default ID "-1".
 */
using DALMELIO.Core;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using System.Linq;
using System.Xml.Linq;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public class AtomDataStreamReceivedSetting : AtomInputSettingBase
    {
        private const string SegDeviceID = "DeviceID";
        private const string SegTriggerTypeTcpStream = "TriggerTypeTcpStream";
        private const string SegMatchHeader = "MatchHeader";

        public string DeviceID
        {
            get
            {
                return _deviceID;
            }
            set
            {
                if (this._deviceID != value)
                {
                    this._deviceID = value;
                }
            }
        }
        private string _deviceID = "-1";

        private readonly IDeviceService _deviceService;

        /// <summary>
        /// This is evaluated on every access, so adding or removing devices is reflected without
        /// reloading the setting.
        /// </summary>
        public IDevice Device => this._deviceService.Devices.FirstOrDefault(x => x.Id == this._deviceID);
        public string MatchHeaderStr { get; set; } = string.Empty;

        public TriggerTypeTcpStream TriggerTypeTcpStream { get; set; }
        public AtomDataStreamReceivedSetting()
        {
            // The device service is fetched when the setting is constructed, so ServiceManager
            // must already provide IDeviceService at that point.
            this._deviceService = ServiceManager.Instance.GetService<IDeviceService>();
        }

        protected override void DoDeserialize(XElement ele)
        {
            this.DeviceID = XmlHelper.GetAttributeValue<string>(ele, AtomDataStreamReceivedSetting.SegDeviceID);
            // A setting saved without this attribute loads as AnyData.
            this.TriggerTypeTcpStream = XmlHelper.GetAttributeValue<TriggerTypeTcpStream>(ele, SegTriggerTypeTcpStream, TriggerTypeTcpStream.AnyData);
            var matchHeaderStr = XmlHelper.GetAttributeValue<string>(ele, SegMatchHeader);
            // A missing MatchHeader attribute leaves the current value, empty by default, so the
            // atom's Length check never sees null from loading.
            if (matchHeaderStr != null)
            {
                MatchHeaderStr = matchHeaderStr;
            }
            
        }
        protected override XElement DoSerialize()
        {
            XElement ret = new XElement(SegSetting);
            ret.SetAttributeValue(AtomDataStreamReceivedSetting.SegDeviceID, this.DeviceID);
            ret.SetAttributeValue(SegTriggerTypeTcpStream, this.TriggerTypeTcpStream);
            // The header is written even when empty, so a saved setting always round-trips this
            // attribute.
            ret.SetAttributeValue(SegMatchHeader, this.MatchHeaderStr);
            return ret;
        }
    }
}
