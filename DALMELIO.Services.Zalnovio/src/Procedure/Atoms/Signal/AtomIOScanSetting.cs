/*
 * Holds the configuration of the IO scan atom and maps it to and from XML attributes on the
 * setting element. The device is stored only as its ID and is looked up through IDeviceService
 * whenever Device is read.
 */
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public class AtomIOScanSetting : AtomInputSettingBase
    {
        /// <summary>
        /// Fetched from the service manager at construction, so IDeviceService must already be
        /// registered when a setting is created.
        /// </summary>
        private IDeviceService _deviceService;

        private const string SegDeviceID = "DeviceID";
        private const string SegIO = "IO";
        private const string SegTriggerType = "TriggerType";
        private const string SegManualData = "ManualData";
        private const string SegInterval = "Interval";
        private const string SegShowQuestionMessageBox = "ShowQuestionMessageBox";
        private string _deviceID;

        public AtomIOScanSetting()
        {
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
        }

        public string DeviceID
        {
            get
            {
                return _deviceID;
            }
            set
            {
                if (_deviceID != value)
                {
                    _deviceID = value;
                }
            }
        }

        public bool ManualData { get; set; }

        public bool ShowQuestionMessageBox { get; set; }

        /// <summary>
        /// Searches the device list by Id on every access. It returns null while DeviceID is unset
        /// or names no loaded device, and it picks up changes to the device list without keeping
        /// any state.
        /// </summary>
        public IDevice Device 
        {
            get
            {
                return _deviceService.Devices.FirstOrDefault(x => x.Id == _deviceID);
            }
        }

        public IOTriggerType TriggerType { get; set; }

        /// <summary>
        /// The scan thread compares this as text with each input's BitIndex.
        /// </summary>
        public string IO { get; set; }

        /// <summary>
        /// 监测间隔,单位(ms)
        /// </summary>
        public int Interval { get; set; } = 10;

        /// <summary>
        /// Missing attributes fall back to a null ID and IO, the Rising trigger, false flags, and
        /// an Interval of 0 rather than the property's initial 10.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            DeviceID = XmlHelper.GetAttributeValue<string>(ele, SegDeviceID, null);
            TriggerType = XmlHelper.GetAttributeValue<IOTriggerType>(ele, SegTriggerType, IOTriggerType.Rising);
            IO = XmlHelper.GetAttributeValue<string>(ele, SegIO, null);
            ManualData = XmlHelper.GetAttributeValue(ele, SegManualData, false);
            ShowQuestionMessageBox = XmlHelper.GetAttributeValue(ele, SegShowQuestionMessageBox, false);
            Interval = XmlHelper.GetAttributeValue(ele, SegInterval, 0);
        }

        protected override XElement DoSerialize()
        {
            var ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegDeviceID, DeviceID);
            ele.SetAttributeValue(SegTriggerType, TriggerType);
            ele.SetAttributeValue(SegIO, IO);
            ele.SetAttributeValue(SegManualData, ManualData);
            ele.SetAttributeValue(SegShowQuestionMessageBox, ShowQuestionMessageBox);
            ele.SetAttributeValue(SegInterval, Interval);
            return ele;
        }
    }
}
