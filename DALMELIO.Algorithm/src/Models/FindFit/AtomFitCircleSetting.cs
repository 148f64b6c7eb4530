/*
 * Holds the circle-fit settings on top of the shared fit settings: the tool's FitCircleParameter
 * and whether the centre point is drawn. Both are written to XML after the base data and read back
 * in the same order.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit.FitCircle;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.FindFit
{
    public class AtomFitCircleSetting : AtomFitSettingBase
    {
        #region 序列化段

        private const string SegParameter = "Parameter";
        private const string SegShowCenterPoint = "ShowCenterPoint";

        #endregion

        /// <summary>
        /// 参数。
        /// </summary>
        public FitCircleParameter Parameter { get; set; } = new FitCircleParameter();

        /// <summary>
        /// 是否显示圆心点。
        /// </summary>
        public bool ShowCenterPoint { get; set; } = true;

        public AtomFitCircleSetting(IAtom atom) : base(atom)
        {
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // A missing attribute falls back to true, matching the property's initial value. The
            // Parameter element and its VPParameter child must both exist, or reading fails with a
            // null reference.
            ShowCenterPoint = XmlHelper.GetAttributeValue(ele, SegShowCenterPoint, true);
            Parameter.Deserialize(ele.Element(SegParameter).Element("VPParameter"));
        }

        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            ele.SetAttributeValue(SegShowCenterPoint, ShowCenterPoint);
            ele.Add(new XElement(SegParameter, Parameter.Serialize()));
            return ele;
        }
    }
}
