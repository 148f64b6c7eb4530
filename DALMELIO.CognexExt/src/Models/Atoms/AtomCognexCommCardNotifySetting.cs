/*
 * Stores the configuration of one notify step against a device: a device ID, which notification it
 * handles (NotifyFunc), the data-type names for result and user data, a timeout, and eleven
 * RefItem slots that bind the step's values to referenced data. The constructor gives every slot
 * an empty RefItem, so a new setting can be serialized at once. DoSerialize and DoDeserialize
 * round-trip the scalars as attributes and each slot as a child element named by its Seg constant.
 * OnGetValidateRefItems uses NotifyFunc to decide which slots the base validation checks, so the
 * chosen notification governs what must be bound.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonIO;

namespace DALMELIO.CognexExt.Models.Atoms
{
    public class AtomCognexCommCardNotifySetting : AtomHaveDeviceSetting
    {
        /// <summary>
        /// Bound in the Notify_SystemStatus case; each slot here is checked only for the
        /// notification cases that list it in OnGetValidateRefItems.
        /// </summary>
        public RefItem<bool> SystemReady { get; set; }
        public RefItem<bool> SystemBusy { get; set; }
        public RefItem<int> CameraIndex { get; set; }
        public RefItem<int> AcqId { get; set; }
        public RefItem<int> ResultCode { get; set; }
        public RefItem<bool> InspectionPassed { get; set; }
        public RefItem<int> ResultDataAddress { get; set; }
        public RefItem<int> ResultDataSize { get; set; }
        /// <summary>
        /// Held as RefItemBase so it can carry any value type; only the constructor fixes it to a
        /// string item.
        /// </summary>
        public RefItemBase ResultData { get; set; }
        public RefItem<int> UserDataAddress { get; set; }
        public RefItem<int> UserDataSize { get; set; }

        /// <summary>
        /// These defaults match the fallbacks in DoDeserialize, including the 5000 timeout, so a
        /// fresh setting and one loaded from XML lacking these attributes agree.
        /// </summary>
        public string NotifyFunc { get; set; } = CognexCommCardNotifyHelper.Notify_SystemStatus;
        public string ResultDataType { get; set; } = CognexCommCardNotifyHelper.DataType_ID_Int;
        public string UserDataType { get; set; } = CognexCommCardNotifyHelper.DataType_QD_Int;
        public int Timeout { get; set; } = 5000;

        #region Construct and deconstruct
        /// <summary>
        /// Creates every slot up front, because DoSerialize calls Serialize on each slot without
        /// null checks and would fail on a setting that was never loaded.
        /// </summary>
        public AtomCognexCommCardNotifySetting()
            : base()
        {
            SystemReady = CreateRefItem<bool>();
            SystemBusy = CreateRefItem<bool>();
            CameraIndex = CreateRefItem<int>();
            AcqId = CreateRefItem<int>();
            ResultCode = CreateRefItem<int>();
            InspectionPassed = CreateRefItem<bool>();
            ResultDataAddress = CreateRefItem<int>();
            ResultDataSize = CreateRefItem<int>();
            ResultData = CreateRefItem<string>();
            UserDataAddress = CreateRefItem<int>();
            UserDataSize = CreateRefItem<int>();
        }

        #endregion Construct and deconstruct

        /// <summary>
        /// Attribute and element names used in the XML form; changing one stops settings saved
        /// under the old name from being read.
        /// </summary>
        private const string SegNotifyFunc = "NotifyFunc";
        private const string SegSystemReady = "SystemReady";
        private const string SegSystemBusy = "SystemBusy";
        private const string SegCameraIndex = "CameraIndex";
        private const string SegAcqId = "AcqId";
        private const string SegResultCode = "ResultCode";
        private const string SegInspectionPassed = "InspectionPassed";
        private const string SegResultDataAddress = "ResultDataAddress";
        private const string SegResultDataSize = "ResultDataSize";
        private const string SegResultDataType = "ResultDataType";
        private const string SegResultData = "ResultData";
        private const string SegUserDataAddress = "UserDataAddress";
        private const string SegUserDataSize = "UserDataSize";
        private const string SegUserDataType = "UserDataType";
        private const string SegTimeout = "Timeout";

        #region Serialize

        /// <summary>
        /// Scalars are read as attributes with defaults, so missing attributes are tolerated. Each
        /// slot is read from the RefItem child of its named element, and that element must exist,
        /// since Element returns null and the chained Element call would then throw.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            // The DeviceID attribute name is a literal here and in DoSerialize; the two must stay
            // equal.
            DeviceID = XmlHelper.GetAttributeValue(ele, "DeviceID", string.Empty);
            NotifyFunc = XmlHelper.GetAttributeValue<string>(ele, SegNotifyFunc, CognexCommCardNotifyHelper.Notify_SystemStatus);

            ResultDataType = XmlHelper.GetAttributeValue(ele, SegResultDataType, CognexCommCardNotifyHelper.DataType_ID_Int);
            UserDataType = XmlHelper.GetAttributeValue(ele, SegUserDataType, CognexCommCardNotifyHelper.DataType_QD_Int);

            Timeout = XmlHelper.GetAttributeValue(ele, SegTimeout, 5000);

            // The 'as' casts yield null rather than throwing when the stored item is not of the
            // expected RefItem type, leaving that slot null.
            SystemReady = CreateRefItem(ele.Element(SegSystemReady).Element("RefItem")) as RefItem<bool>;
            SystemBusy = CreateRefItem(ele.Element(SegSystemBusy).Element("RefItem")) as RefItem<bool>;

            CameraIndex = CreateRefItem(ele.Element(SegCameraIndex).Element("RefItem")) as RefItem<int>;

            AcqId = CreateRefItem(ele.Element(SegAcqId).Element("RefItem")) as RefItem<int>;

            ResultCode = CreateRefItem(ele.Element(SegResultCode).Element("RefItem")) as RefItem<int>;

            InspectionPassed = CreateRefItem(ele.Element(SegInspectionPassed).Element("RefItem")) as RefItem<bool>;

            ResultDataAddress = CreateRefItem(ele.Element(SegResultDataAddress).Element("RefItem")) as RefItem<int>;

            ResultDataSize = CreateRefItem(ele.Element(SegResultDataSize).Element("RefItem")) as RefItem<int>;

            UserDataAddress = CreateRefItem(ele.Element(SegUserDataAddress).Element("RefItem")) as RefItem<int>;

            UserDataSize = CreateRefItem(ele.Element(SegUserDataSize).Element("RefItem")) as RefItem<int>;

            // No cast here, so ResultData takes on whatever value type the XML records instead of
            // the constructor's string item.
            ResultData = CreateRefItem(ele.Element(SegResultData).Element("RefItem"));

        }

        /// <summary>
        /// Writes the same names DoDeserialize reads. Child order does not matter on load because
        /// elements are looked up by name, so ResultData may come before ResultDataSize here.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement ele = new XElement("Setting");
            ele.SetAttributeValue("DeviceID", DeviceID);
            ele.SetAttributeValue(SegNotifyFunc, NotifyFunc);
            ele.SetAttributeValue(SegResultDataType, ResultDataType);
            ele.SetAttributeValue(SegUserDataType, UserDataType);
            ele.SetAttributeValue(SegTimeout, Timeout);

            // Each slot's own Serialize output is wrapped in an element named by its Seg constant,
            // giving the Seg/RefItem nesting that DoDeserialize expects.
            ele.Add(new XElement(SegSystemReady, SystemReady.Serialize()));
            ele.Add(new XElement(SegSystemBusy, SystemBusy.Serialize()));
            ele.Add(new XElement(SegCameraIndex, CameraIndex.Serialize()));
            ele.Add(new XElement(SegAcqId, AcqId.Serialize()));
            ele.Add(new XElement(SegResultCode, ResultCode.Serialize()));
            ele.Add(new XElement(SegInspectionPassed, InspectionPassed.Serialize()));
            ele.Add(new XElement(SegResultDataAddress, ResultDataAddress.Serialize()));
            ele.Add(new XElement(SegResultData, ResultData.Serialize()));
            ele.Add(new XElement(SegResultDataSize, ResultDataSize.Serialize()));

            ele.Add(new XElement(SegUserDataAddress, UserDataAddress.Serialize()));
            ele.Add(new XElement(SegUserDataSize, UserDataSize.Serialize()));

            return ele;
        }

        #endregion Serialize
        /// <summary>
        /// Extends the base list with the slots the current NotifyFunc uses. Each slot is paired
        /// with a key built from the atom name and the property name, e.g.
        /// Atom.CognexCommCardNotify.CameraIndex.
        /// </summary>
        protected override List<KeyValuePair<RefItemBase, string>> OnGetValidateRefItems()
        {
            List<KeyValuePair<RefItemBase, string>> validateRefItems = base.OnGetValidateRefItems();

            // This is a plain string match: a NotifyFunc equal to none of the constants, such as a
            // mistyped value loaded from XML, adds nothing, and only the base items are checked.
            switch (NotifyFunc)
            {
                case CognexCommCardNotifyHelper.Notify_SystemStatus:
                    {
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(SystemReady, $"Atom.CognexCommCardNotify.{nameof(SystemReady)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(SystemBusy, $"Atom.CognexCommCardNotify.{nameof(SystemBusy)}"));
                    }
                    break;
                case CognexCommCardNotifyHelper.Notify_AcquisitionReady:
                    {
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(CameraIndex, $"Atom.CognexCommCardNotify.{nameof(CameraIndex)}"));
                    }
                    break;
                case CognexCommCardNotifyHelper.Notify_AcquisitionComplete:
                    {
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(CameraIndex, $"Atom.CognexCommCardNotify.{nameof(CameraIndex)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(AcqId, $"Atom.CognexCommCardNotify.{nameof(AcqId)}"));
                    }
                    break;
                // The widest case, with seven slots: camera, acquisition, pass flag, result code,
                // and the result-data address, size and value.
                case CognexCommCardNotifyHelper.Notify_InspectionComplete:
                    {
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(CameraIndex, $"Atom.CognexCommCardNotify.{nameof(CameraIndex)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(AcqId, $"Atom.CognexCommCardNotify.{nameof(AcqId)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(InspectionPassed, $"Atom.CognexCommCardNotify.{nameof(InspectionPassed)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(ResultDataAddress, $"Atom.CognexCommCardNotify.{nameof(ResultDataAddress)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(ResultDataSize, $"Atom.CognexCommCardNotify.{nameof(ResultDataSize)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(ResultCode, $"Atom.CognexCommCardNotify.{nameof(ResultCode)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(ResultData, $"Atom.CognexCommCardNotify.{nameof(ResultData)}"));
                    }
                    break;
                case CognexCommCardNotifyHelper.Notify_UserReadData:
                    {
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(CameraIndex, $"Atom.CognexCommCardNotify.{nameof(CameraIndex)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(UserDataAddress, $"Atom.CognexCommCardNotify.{nameof(UserDataAddress)}"));
                        validateRefItems.Add(new KeyValuePair<RefItemBase, string>(UserDataSize, $"Atom.CognexCommCardNotify.{nameof(UserDataSize)}"));
                    }
                    break;
                // These three notifications need no bound slots, so only the base items are
                // validated.
                case CognexCommCardNotifyHelper.Notify_JobID:
                    break;
                case CognexCommCardNotifyHelper.Notify_SoftEventID:
                    break;
                case CognexCommCardNotifyHelper.Notify_Running:
                    break;
            }

            return validateRefItems;
        }
    }
}
