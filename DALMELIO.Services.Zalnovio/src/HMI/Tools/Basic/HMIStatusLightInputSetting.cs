/*
 * Configures a status light with two boolean references, one for whether the light is enabled and
 * one for its status. It also holds the colours to show for a true and a false status. The
 * references are saved as child elements, each holding a RefItem element, and the colours as
 * attributes on the same Setting element. Deserialization rebuilds both references from the saved
 * XML and overwrites the colours.
 */
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.HMI.Tools.Basic
{
    /// <summary>
    /// 状态控件配置
    /// </summary>
    public class HMIStatusLightInputSetting : HMIInputSettingBase
    {
        #region 常量

        private const string SegIsEnabled = "IsEnabled";
        private const string SegStatus = "Status";
        private const string SegTrueColor = "TrueColor";
        private const string SegFalseColor = "FalseColor";
        #endregion

        #region 成员

        private RefItem<bool> _isEnabled;
        private RefItem<bool> _status;
        private string _trueColor;
        private string _falseColor;
        #endregion

        #region ctor
        public HMIStatusLightInputSetting()
        {
            _isEnabled = CreateRefItem<bool>();
            // Both references start with a custom value of true.
            _isEnabled.CustomValue = true;
            _status = CreateRefItem<bool>();
            _status.CustomValue = true;

            // Colours are ARGB hex strings: TrueColor is shown when the status is true, FalseColor
            // when false.
            _trueColor = "#FF00CC6A";
            _falseColor = "#FFEF6950";
        }
        #endregion

        #region 接口

        public RefItem<bool> IsEnabled
        {
            get => _isEnabled;
            set => _isEnabled = value;
        }

        public RefItem<bool> Status
        {
            get => _status;
            set => _status = value;
        }

        public string TrueColor
        {
            get => _trueColor;
            set => _trueColor = value;
        }

        public string FalseColor
        {
            get => _falseColor;
            set => _falseColor = value;
        }
        #endregion

        protected override void DoDeserialize(XElement ele)
        {
            // Replaces the RefItem instances instead of deserializing into them, so references
            // held to the old objects go stale. Both child elements must exist.
            IsEnabled = CreateRefItem(ele.Element(SegIsEnabled).Element(RefItemBase.SegRefItem)) as RefItem<bool>;
            Status = CreateRefItem(ele.Element(SegStatus).Element(RefItemBase.SegRefItem)) as RefItem<bool>;

            // The colours take no fallback, so a missing attribute replaces the constructor
            // defaults with whatever GetAttributeValue returns.
            TrueColor = ele.GetAttributeValue<string>(SegTrueColor);
            FalseColor = ele.GetAttributeValue<string>(SegFalseColor);
        }

        protected override XElement DoSerialize()
        {
            var selement = new XElement(SegSetting);

            // Each reference is wrapped in an element named after its setting, matching the two
            // Element lookups in DoDeserialize.
            selement.Add(new XElement(SegIsEnabled, IsEnabled.Serialize()));
            selement.Add(new XElement(SegStatus, Status.Serialize()));

            // Colours are written as given; DoDeserialize reads them back without checking their
            // format.
            selement.SetAttributeValue(SegTrueColor, TrueColor);
            selement.SetAttributeValue(SegFalseColor, FalseColor);

            return selement;
        }
    }
}
