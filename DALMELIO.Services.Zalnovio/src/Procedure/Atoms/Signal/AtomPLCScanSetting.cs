/*
 * Holds the settings of a PLC-scanning input atom and stores them as attributes of a setting
 * element. The settings are the PLC id, the address to watch, the trigger type, the polling
 * interval and its unit, bool and string match values, the manual data text and a question-box
 * flag. Device looks up the id in the device service on every read and narrows the result to IPLC.
 * PLCInfo then finds Address among that PLC's read address infos. Either property is null when the
 * id, the device type or the address has no match. DoSerialize writes the same attribute names
 * that DoDeserialize reads.
 */
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Enums;
using DALMELIO.Core.Serialization;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Enums;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public class AtomPLCScanSetting : AtomInputSettingBase
    {
        #region Private Fields
        private IDeviceService _deviceService;
        /// <summary>
        /// Has no initial value, so Device and PLCInfo return null until an id is set.
        /// </summary>
        private string _deviceID;

        private const string SegDeviceID = "DeviceID";
        private const string SegInterval = "Interval";
        private const string SegTimeUnit = "Unit";
        private const string SegAddress = "Address";
        private const string SegTriggerType = "TriggerType";
        private const string SegMatchBoolValue = "MatchBoolValue";
        private const string SegMatchStringValue = "MatchStringValue";
        private const string SegManualData = "ManualData";
        private const string SegShowQuestionMessageBox = "ShowQuestionMessageBox";

        public AtomPLCScanSetting()
        {
            _deviceService = ServiceManager.Instance.GetService<IDeviceService>();
        }
        #endregion
        #region Public Properties

        public string ManualData { get; set; } = "None";

        public string DeviceID
        {
            get { return _deviceID; }
            set
            {
                if (_deviceID != value)
                {
                    _deviceID = value;
                }
            }
        }

        public bool ShowQuestionMessageBox { get; set; } = false;

        public IPLC Device
        {
            get
            {
                var device = _deviceService.Devices.FirstOrDefault(x => x.Id == _deviceID);
                if (device == null)
                {
                    return null;
                }

                // A device that has the id but is not an IPLC also gives null here, through the as
                // cast.
                var plcDevice = device as IPLC;
                return plcDevice;
            }
        }

        /// <summary>
        /// PLC触发条件的类型
        /// </summary>
        public PLCTriggerType TriggerType { get; set; }

        /// <summary>
        /// 循环time的单位
        /// </summary>
        public PLCTimeUnitType UnitType { get; set; }

        /// <summary>
        /// PLC监控地址
        /// </summary>
        public string Address { get; set; }

        public IPlcDataInfo PLCInfo
        {
            get
            {
                // Each access to Device repeats the device search, so this getter searches twice
                // when a PLC is found.
                if (Device != null)
                {
                    return Device.ReadAddressInfos.FirstOrDefault(x => x.ID == Address);
                }
                return null;
            }
        }

        public TrueFalseEnum MatchBoolValue { get; set; }

        public string MatchStringValue { get; set; }

        /// <summary>
        /// The 100 applies only to a new instance; DoDeserialize sets 0 when the Interval attribute
        /// is missing.
        /// </summary>
        public int Interval { get; set; } = 100;
        #endregion

        protected override void DoDeserialize(XElement ele)
        {
            DeviceID = ele.GetAttributeValue<string>(SegDeviceID);
            // Missing attributes fall back to Change, Ms and False, and missing strings to
            // whatever the attribute lookup returns.
            TriggerType = ele.GetAttributeValue(SegTriggerType, PLCTriggerType.Change);
            Interval = ele.GetAttributeValue(SegInterval, 0);
            Address = ele.GetAttributeValue<string>(SegAddress);
            UnitType = ele.GetAttributeValue(SegTimeUnit, PLCTimeUnitType.Ms);
            MatchBoolValue = ele.GetAttributeValue(SegMatchBoolValue, TrueFalseEnum.False);
            MatchStringValue = ele.GetAttributeValue<string>(SegMatchStringValue);
            // The "None" fallback matches the property's initial value, so a missing attribute
            // leaves ManualData as on a new instance.
            ManualData = ele.GetAttributeValue(SegManualData, "None");
            ShowQuestionMessageBox = ele.GetAttributeValue(SegShowQuestionMessageBox, false);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegDeviceID, DeviceID);
            ele.SetAttributeValue(SegTriggerType, TriggerType);
            ele.SetAttributeValue(SegInterval, Interval);
            ele.SetAttributeValue(SegAddress, Address);
            ele.SetAttributeValue(SegTimeUnit, UnitType);
            ele.SetAttributeValue(SegMatchBoolValue, MatchBoolValue);
            ele.SetAttributeValue(SegMatchStringValue, MatchStringValue);
            ele.SetAttributeValue(SegManualData, ManualData);
            ele.SetAttributeValue(SegShowQuestionMessageBox, ShowQuestionMessageBox);
            return ele;
        }
    }
}
