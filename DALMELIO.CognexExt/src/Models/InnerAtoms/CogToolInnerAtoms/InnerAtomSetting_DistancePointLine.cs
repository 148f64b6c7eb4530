/*
 * Holds the settings for the point-to-line distance step: the ids of the point and line inputs,
 * two flags that control the sign of the result, and the CogDistancePointLineTool the step runs.
 * The constructor creates the tool, so it exists before any run or load. DoSerialize and
 * DoDeserialize each call the base first and then write or read four attributes on the same
 * element, keyed by the constants below.
 */
using Cognex.VisionPro.Dimensioning;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.Core.Serialization;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// 【标准】距离：点线节点的设置信息
    /// </summary>
    internal class InnerAtomSetting_DistancePointLine : InnerAtomGlueSettingBase
    {
        #region Member
        /// <summary>
        /// Attribute names on the setting element. Renaming one means files saved under the old
        /// name load with that value's default.
        /// </summary>
        private const string SegPointId = "PointId";
        private const string SegLineId = "LineId";
        private const string SegEnableOrien = "EnableOrien";
        private const string SegSwapOrien= "SwapOrien";
        #endregion

        #region Constructors

        public InnerAtomSetting_DistancePointLine(InnerAtomBase innerAtomBase)
            : base(innerAtomBase)
        {
            // The last-run record flags are set once here. GetResultGraphics in the atom builds
            // its graphics from a record the tool creates with these flags.
            CogTool = new CogDistancePointLineTool()
            {
                LastRunRecordDiagEnable = (CogDistancePointLineLastRunRecordDiagConstants)113,
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// 输入点
        /// </summary>
        public string PointId { get; set; }
        /// <summary>
        /// 输入线
        /// </summary>
        public string LineId { get; set; }

        /// <summary>
        /// 是否启用方向
        /// </summary>
        public bool EnableOrien { get; set; }

        /// <summary>
        /// 轴角度是否取反
        /// </summary>
        public bool SwapOrien { get; set; }

        public override bool CanAbs => true;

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
            element.SetAttributeValue(SegPointId, PointId);
            element.SetAttributeValue(SegLineId, LineId);
            element.SetAttributeValue(SegEnableOrien, EnableOrien);
            element.SetAttributeValue(SegSwapOrien, SwapOrien);
            return element;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            // An absent attribute gives an empty id or a false flag. The atom's
            // GetSettingValidState treats an empty id as not configured.
            PointId = ele.GetAttributeValue(SegPointId, string.Empty);
            LineId = ele.GetAttributeValue(SegLineId, string.Empty);
            EnableOrien = ele.GetAttributeValue(SegEnableOrien, false);
            SwapOrien = ele.GetAttributeValue(SegSwapOrien, false);
        }

        #endregion
        #endregion
    }
}
