/*
 * Holds the settings of a data-received input atom and converts them to and from XML attributes.
 * The settings are the device to watch, the trigger type, the match strings, a camera trigger
 * value, the manual data text and a question-box flag. The device is stored only as an id and is
 * looked up through the device service on every read of Device. DoDeserialize reads the camera
 * value from the older enum attribute first and uses the newer integer attribute only when the
 * older one is absent or None. DoSerialize writes only the newer attribute, so loading and saving
 * moves older XML to the newer form.
 */
using DALMELIO.Models.Base.Specific.Procedure;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Device;
using System.Xml.Linq;
using DALMELIO.Models.Base;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.Signal
{
    public class AtomDataReceivedSetting : AtomInputSettingBase
    {
        #region Private Fields
        private IDeviceService _deviceService;
        /// <summary>
        /// Starts as "-1" until DoDeserialize or a caller sets the id.
        /// </summary>
        private string _deviceID = "-1";


        private const string SegDeviceID = "DeviceID";
        private const string SegTriggerType = "TriggerType";
        private const string SegMatchData = "MatchData";
        private const string SegMatchHeader = "MatchHeader";
        private const string SegMatchSplit = "MatchSplit";
        private const string SegCameraTriggerData = "CameraTriggerData";
        private const string SegCameraTriggerDataNew = "CameraTriggerDataNew";
        private const string SegManualData = "ManualData";
        private const string SegShowQuestionMessageBox = "ShowQuestionMessageBox";

        public AtomDataReceivedSetting()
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

        public IDevice Device
        {
            get
            {
                // Searches the device service's list on every read, so the result follows devices
                // added or removed later, and it is null when no device has this id.
                return _deviceService.Devices.FirstOrDefault(x => x.Id == _deviceID);
            }
        }

        public TriggerType TriggerType { get; set; }

        public string MatchDataStr { get; set; } = string.Empty;

        public string MatchHeaderStr { get; set; } = string.Empty;

        public string MatchSplitStr { get; set; } = string.Empty;

        public int CameraTriggerData { get; set; } = -1;

        #endregion

        protected override void DoDeserialize(XElement ele)
        {
            DeviceID = ele.GetAttributeValue<string>(SegDeviceID);
            TriggerType = ele.GetAttributeValue(SegTriggerType, TriggerType.AnyData);
            // Unlike the header and split values below, this is assigned whatever the attribute
            // lookup returns, present or not.
            MatchDataStr = ele.GetAttributeValue<string>(SegMatchData);
            // Header and split are overwritten only when their attribute exists, so XML without
            // them keeps the current values (empty strings on a new instance).
            string matchHeader = ele.GetAttributeValue<string>(SegMatchHeader);
            if (matchHeader != null)
            {
                MatchHeaderStr = matchHeader;
            }

            if (ele.GetAttributeValue<string>(SegMatchSplit) != null)
            {
                MatchSplitStr = ele.GetAttributeValue<string>(SegMatchSplit);
            }

            // Older files store the camera trigger as an enum name; None means the attribute is
            // missing or carries no trigger.
            CameralTriggerData cameraTriggerDataI0 = ele.GetAttributeValue(SegCameraTriggerData, CameralTriggerData.None);
            if (cameraTriggerDataI0 != CameralTriggerData.None)
            {
                if (cameraTriggerDataI0 == CameralTriggerData.SnapEnd)
                {
                    // SnapEnd is stored as 255 rather than as its own enum number; every other
                    // enum value is cast directly to int.
                    CameraTriggerData = 255;
                }
                else
                {
                    CameraTriggerData = (int)cameraTriggerDataI0;
                }
            }
            else
            {
                // The newer attribute holds the integer itself and falls back to 0, not to the
                // property's initial -1.
                CameraTriggerData = ele.GetAttributeValue(SegCameraTriggerDataNew, 0);
            }
            ManualData = ele.GetAttributeValue(SegManualData, "None");
            ShowQuestionMessageBox = ele.GetAttributeValue(SegShowQuestionMessageBox, false);
        }

        protected override XElement DoSerialize()
        {
            XElement ele = new XElement(SegSetting);
            ele.SetAttributeValue(SegDeviceID, DeviceID);
            ele.SetAttributeValue(SegTriggerType, TriggerType);
            ele.SetAttributeValue(SegMatchData, MatchDataStr);
            ele.SetAttributeValue(SegMatchHeader, MatchHeaderStr);
            ele.SetAttributeValue(SegMatchSplit, MatchSplitStr);
            // Only the integer form is written, whatever form the value was read from.
            ele.SetAttributeValue(SegCameraTriggerDataNew, CameraTriggerData);
            ele.SetAttributeValue(SegManualData, ManualData);
            ele.SetAttributeValue(SegShowQuestionMessageBox, ShowQuestionMessageBox);

            return ele;
        }
    }
}
