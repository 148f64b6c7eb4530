/*
 * Holds the settings of an OK/NG result tool: two text labels defaulting to OK and NG, a
 * referenced boolean result, a referenced clear flag, a statistics switch and the OK and NG
 * counts. Reference items are created once in the constructor and later loaded in place. Each one
 * is saved inside its own named wrapper element, while the counts and the switch are attributes.
 * Loading treats the clear wrapper as optional but requires the label and result wrappers.
 */
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.HMIOKNGTool
{
    public class HMIOKNGInputSetting : HMIInputSettingBase
    {
        #region Private Fields

        private const string SegRefChat1 = "RefChat1";
        private const string SegRefChat2 = "RefChat2";
        private const string SegRefResultItem = "RefResultItem";

        private const string DefaltChat1 = "OK";
        private const string DefaltChat2 = "NG";

        private int _okCount;

        private int _ngCount;

        /// <summary>
        /// Starts enabled, but a load sets it from the StatisticsValid attribute.
        /// </summary>
        private bool _statisticsValid = true;    // OK/NG统计开关

        private RefItem<bool> _refResultItem; //引用输入结果项
        private RefItem<string> _refChat1; //引用输入标签1
        private RefItem<string> _refChat2; //引用输入标签2
        private RefItem<bool> _refClearStatistics; // 清理统计

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The labels get OK and NG as custom values so a new tool shows them before anything is
        /// loaded; the result and clear items keep CreateRefItem's defaults.
        /// </summary>
        public HMIOKNGInputSetting()
        {
            _refChat1 = CreateRefItem<string>();
            _refChat1.CustomValue = DefaltChat1;

            _refChat2 = CreateRefItem<string>();
            _refChat2.CustomValue = DefaltChat2;

            _refResultItem = CreateRefItem<bool>();
            
            _refClearStatistics = CreateRefItem<bool>();
        }

        #endregion Public Constructors

        #region Public Properties

        public RefItem<string> RefChat1
        {
            get { return _refChat1; }
            set { _refChat1 = value; }
        }

        public RefItem<string> RefChat2
        {
            get { return _refChat2; }
            set { _refChat2 = value; }
        }

        /// <summary>
        /// 引入的结果值
        /// </summary>
        public RefItem<bool> RefResultItem
        {
            get { return _refResultItem; }
            set { _refResultItem = value; }
        }

        /// <summary>
        /// OK/NG统计开启(自定义值)
        /// </summary>
        public bool StatisticsValid { get => _statisticsValid; set => _statisticsValid = value; }

        /// <summary>
        /// OK/NG统计的引用清理值
        /// </summary>
        public RefItem<bool> RefClearStatistics { get => _refClearStatistics; set => _refClearStatistics = value; }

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
            // Each of these three wrappers and its RefItem child must be present, or the chained
            // call throws on a null element.
            _refChat1.Deserialize(ele.Element(SegRefChat1).Element("RefItem"));
            _refChat2.Deserialize(ele.Element(SegRefChat2).Element("RefItem"));
            _refResultItem.Deserialize(ele.Element(SegRefResultItem).Element("RefItem"));

            // The wrapper is read by its literal name. The null check lets settings saved without
            // this wrapper still load, keeping the item created in the constructor.
            var eleClearStatus = ele.Element("RefClearStatistics");
            if (eleClearStatus != null)
                _refClearStatistics.Deserialize(eleClearStatus.Element("RefItem"));

            _okCount = ele.GetAttributeValue<int>("OKCount");
            _ngCount = ele.GetAttributeValue<int>("NGCount");
            _statisticsValid = ele.GetAttributeValue<bool>("StatisticsValid");
        }

        protected override XElement DoSerialize()
        {
            var eleSetting = new XElement(SegSetting);

            eleSetting.SetAttributeValue("OKCount", _okCount);
            eleSetting.SetAttributeValue("NGCount", _ngCount);
            // Written alongside the counts so the switch round-trips through the attribute that
            // DoDeserialize reads.
            eleSetting.SetAttributeValue("StatisticsValid", _statisticsValid);

            eleSetting.Add(new XElement(SegRefChat1, _refChat1.Serialize()));
            eleSetting.Add(new XElement(SegRefChat2, _refChat2.Serialize()));
            eleSetting.Add(new XElement(SegRefResultItem, _refResultItem.Serialize()));
            // Always written, so a save and reload brings the clear item back through the optional
            // branch in DoDeserialize.
            eleSetting.Add(new XElement("RefClearStatistics", _refClearStatistics.Serialize()));

            return eleSetting;
        }

        #endregion Protected Methods
    }

}
