/*
 * Holds the line-fit settings on top of the shared fit settings: a FitLineParameter for the line
 * tool and six flags that choose which parts of the fitted line and segment are drawn. DoSerialize
 * writes the base data first, then the flags as attributes and the parameter as a child element.
 * DoDeserialize reads them back in the same layout.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitLine;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.FindFit
{
    /// <summary>
    /// 拟合直线算子输入设置。
    /// </summary>
    public class AtomFitLineSetting : AtomFitSettingBase
    {
        #region 序列化段

        /// <summary>
        /// Private to this class, so it does not clash with the constant of the same name in
        /// AtomFitSettingBase.
        /// </summary>
        private const string SegParameter = "Parameter";

        /// <summary>
        /// Each attribute name stores one display flag. Renaming one means settings saved under the
        /// old name load with the default for that flag.
        /// </summary>
        private const string SegShowLine = "ShowLine";
        private const string SegShowSegment = "ShowSegment";
        private const string SegShowSegmentMidpoint = "ShowSegmentMidpoint";
        private const string SegShowSegmentDirection = "ShowSegmentDirection";
        private const string SegShowSegmentLength = "ShowSegmentLength";
        private const string SegShowSegmentAngle = "ShowSegmentAngle";

        #endregion

        /// <summary>
        /// 参数。
        /// </summary>
        public FitLineParameter Parameter { get; set; } = new FitLineParameter();

        /// <summary>
        /// 是否显示拟合直线。
        /// </summary>
        public bool ShowLine { get; set; } = true;

        /// <summary>
        /// 是否显示拟合线段。
        /// </summary>
        public bool ShowSegment { get; set; } = true;

        /// <summary>
        /// 是否显示线段中点。
        /// </summary>
        public bool ShowSegmentMidpoint { get; set; } = false;

        /// <summary>
        /// 是否显示线段方向。
        /// </summary>
        public bool ShowSegmentDirection { get; set; } = true;

        /// <summary>
        /// 是否显示线段长度。
        /// </summary>
        public bool ShowSegmentLength { get; set; } = true;

        /// <summary>
        /// 是否显示线段角度。
        /// </summary>
        public bool ShowSegmentAngle { get; set; } = true;

        /// <summary>
        /// 初始化一个拟合直线算子输入设置对象。
        /// </summary>
        /// <param name="atom">算子对象。</param>
        public AtomFitLineSetting(IAtom atom) : base(atom)
        {
        }

        /// <summary>
        /// 序列化。
        /// </summary>
        /// <returns>返回xml节点。</returns>
        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            ele.SetAttributeValue(SegShowLine, ShowLine);
            ele.SetAttributeValue(SegShowSegment, ShowSegment);
            ele.SetAttributeValue(SegShowSegmentMidpoint, ShowSegmentMidpoint);
            ele.SetAttributeValue(SegShowSegmentDirection, ShowSegmentDirection);
            ele.SetAttributeValue(SegShowSegmentLength, ShowSegmentLength);
            ele.SetAttributeValue(SegShowSegmentAngle, ShowSegmentAngle);
            // The parameter is wrapped in a Parameter element, which DoDeserialize later descends
            // into to find the VPParameter node.
            ele.Add(new XElement(SegParameter, Parameter.Serialize()));
            return ele;
        }

        /// <summary>
        /// 反序列化。
        /// </summary>
        /// <param name="ele">xml节点。</param>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // Fallbacks for absent attributes equal the property initialisers: all true except
            // ShowSegmentMidpoint, which defaults to false. XML written without these flags
            // therefore loads with the same display as a new setting.
            ShowLine = XmlHelper.GetAttributeValue(ele, SegShowLine, true);
            ShowSegment = XmlHelper.GetAttributeValue(ele, SegShowSegment, true);
            ShowSegmentMidpoint = XmlHelper.GetAttributeValue(ele, SegShowSegmentMidpoint, false);
            ShowSegmentDirection = XmlHelper.GetAttributeValue(ele, SegShowSegmentDirection, true);
            ShowSegmentLength = XmlHelper.GetAttributeValue(ele, SegShowSegmentLength, true);
            ShowSegmentAngle = XmlHelper.GetAttributeValue(ele, SegShowSegmentAngle, true);

            // Parameter is loaded into the existing object. The Parameter element and its
            // VPParameter child are required, otherwise a null reference is thrown.
            Parameter.Deserialize(ele.Element(SegParameter).Element("VPParameter"));
        }
    }
}
