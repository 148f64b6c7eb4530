/*
 * Holds the settings for the point-to-point distance step: the ids of its two point inputs, the
 * Mode that picks which distance is reported, and the CogDistancePointPointTool it runs. The tool
 * is created in the constructor. Serialization adds three attributes to the element after the base
 * writes its own. Deserialization reads them back after the base, giving empty ids and Mode XY
 * when an attribute is absent.
 */
using Cognex.VisionPro.Dimensioning;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// 【标准】距离：点点节点的设置信息
    /// </summary>
    internal class InnerAtomSetting_DistancePointPoint : InnerAtomGlueSettingBase
    {
        #region Member

        private const string SegPoint1Id = "Point1Id";
        private const string SegPoint2Id = "Point2Id";
        private const string SegMode = "Mode";

        #endregion

        #region Constructors

        public InnerAtomSetting_DistancePointPoint(InnerAtomBase innerAtomBase)
            : base(innerAtomBase)
        {
            // Uses the same record flag value as the point-to-line setting, so both steps' result
            // graphics come from records created with the same flags.
            CogTool = new CogDistancePointPointTool()
            {
                LastRunRecordDiagEnable = (CogDistancePointPointLastRunRecordDiagConstants)113
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// 输入点1
        /// </summary>
        public string Point1Id { get; set; }
        /// <summary>
        /// 输入点2
        /// </summary>
        public string Point2Id { get; set; }
        /// <summary>
        /// 距离方向
        /// </summary>
        public DistancePointPointMode Mode { get; set; } = DistancePointPointMode.XY;
        #endregion

        #region Method

        #region DeSerialization

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            XElement element = base.DoSerialize();
            element.SetAttributeValue(SegPoint1Id, Point1Id);
            element.SetAttributeValue(SegPoint2Id, Point2Id);
            // SetAttributeValue stores an enum value as its name text, for example XY.
            element.SetAttributeValue(SegMode, Mode);
            return element;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            Point1Id = ele.GetAttributeValue(SegPoint1Id, string.Empty);
            Point2Id = ele.GetAttributeValue(SegPoint2Id, string.Empty);
            // XY is both the property's initial value and the fallback here, so a missing
            // attribute and a fresh setting agree.
            Mode = ele.GetAttributeValue(SegMode, DistancePointPointMode.XY);
        }

        #endregion
        #endregion
    }
}
