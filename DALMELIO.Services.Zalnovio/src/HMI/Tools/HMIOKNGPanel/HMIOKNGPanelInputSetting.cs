/*
 * Keeps OK and NG counts plus five boolean reference items, one for data and four for clearing,
 * and maps them to and from a setting element. The counts become attributes. Each reference item
 * is serialized into its own wrapper element, and loading reads the RefItem child back from that
 * wrapper. Because the reference items are created in the constructor, DoDeserialize fills the
 * existing instances rather than making new ones.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.HMIOKNGPanel
{
    public class HMIOKNGPanelInputSetting : HMIInputSettingBase
    {
        #region Private Fields

        /// <summary>
        /// Wrapper element names, shared by DoSerialize and DoDeserialize so that a saved panel
        /// loads back into the same items.
        /// </summary>
        private const string SegRefData = "RefData";
        private const string SegRefClear = "RefClear";
        private const string SegRefClearTotal = "RefClearTotal";
        private const string SegRefClearOK = "RefClearOK";
        private const string SegRefClearNG = "RefClearNG";

        private int _okCount;
        private int _ngCount;

        private RefItem<bool> _refData;
        private RefItem<bool> _refClear;
        private RefItem<bool> _refClearTotal;
        private RefItem<bool> _refClearOK;
        private RefItem<bool> _refClearNG;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// All five items are created here so that none is null during loading. Only the three
        /// specific clear items (total, OK and NG) are also given a custom value of false.
        /// </summary>
        public HMIOKNGPanelInputSetting()
        {
            _refData = CreateRefItem<bool>();
            _refClear = CreateRefItem<bool>();
            _refClearTotal = CreateRefItem<bool>();
            _refClearTotal.CustomValue = false;
            _refClearOK = CreateRefItem<bool>();
            _refClearOK.CustomValue = false;
            _refClearNG = CreateRefItem<bool>();
            _refClearNG.CustomValue = false;
        }

        #endregion Public Constructors

        #region Public Properties


        public RefItem<bool> RefData
        {
            get { return _refData; }
            set { _refData = value; }
        }

        public RefItem<bool> RefClear
        {
            get { return _refClear; }
            set { _refClear = value; }
        }

        public RefItem<bool> RefClearTotal
        {
            get { return _refClearTotal; }
            set { _refClearTotal = value; }
        }

        public RefItem<bool> RefClearOK { get { return _refClearOK; } set { _refClearOK = value; } }
        public RefItem<bool> RefClearNG { get { return _refClearNG; } set { _refClearNG = value; } }

        /// <summary>
        /// Stored as-is with no range check; a load overwrites it from the OKCount attribute.
        /// </summary>
        public int OKCount
        {
            get { return _okCount; }
            set { _okCount = value; }
        }

        public int NGCount
        {
            get { return _ngCount; }
            set { _ngCount = value; }
        }

        #endregion Public Properties

        #region Protected Methods

        protected override void DoDeserialize(XElement ele)
        {
            // Every wrapper element and its RefItem child must exist. A missing one makes Element
            // return null and the chained Deserialize call throws, leaving the counts and any
            // items read before it already changed.
            _okCount = ele.GetAttributeValue<int>("OKCount");
            _ngCount = ele.GetAttributeValue<int>("NGCount");
            _refData.Deserialize(ele.Element(SegRefData).Element("RefItem"));
            _refClear.Deserialize(ele.Element(SegRefClear).Element("RefItem"));
            _refClearTotal.Deserialize(ele.Element(SegRefClearTotal).Element("RefItem"));
            _refClearOK.Deserialize(ele.Element(SegRefClearOK).Element("RefItem"));
            _refClearNG.Deserialize(ele.Element(SegRefClearNG).Element("RefItem"));
        }

        protected override XElement DoSerialize()
        {
            var eleSetting = new XElement(SegSetting);

            // The counts are saved with the settings, so they survive a save and reload.
            eleSetting.SetAttributeValue("OKCount", _okCount);
            eleSetting.SetAttributeValue("NGCount", _ngCount);
            eleSetting.Add(new XElement(SegRefData, _refData.Serialize()));
            eleSetting.Add(new XElement(SegRefClear, _refClear.Serialize()));
            eleSetting.Add(new XElement(SegRefClearTotal, _refClearTotal.Serialize()));
            eleSetting.Add(new XElement(SegRefClearOK, _refClearOK.Serialize()));
            eleSetting.Add(new XElement(SegRefClearNG, _refClearNG.Serialize()));

            return eleSetting;
        }

        #endregion Protected Methods
    }
}
