/*
 * Extends the feature-grabbing result settings with what the coordinate-system step needs: the id
 * of the base line output, whether that line serves as the X or the Y axis, and whether each axis
 * is mirrored. The constructor turns IsRVisible off after the base setup. Serialization and
 * deserialization call the base first, then add or read four attributes on the same element.
 */
using Cognex.VisionPro;
using Cognex.VisionPro.Caliper;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.Atoms.Connector;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// 坐标系统计算节点的输入设置信息【特征测量】
    /// </summary>
    public class InnerAtomSetting_SetFixtureResult : InnerAtomSetting_FeatureGrabbingResult
    {
        #region Member

        /// <summary>
        /// LineOutputRefID is written under a literal name in both methods. The literal and these
        /// three constants must stay unchanged for saved files to load.
        /// </summary>
        private const string SegBaseLineMode = "BaseLineMode";
        private const string SegInverseAxisX = "InverseAxisX";
        private const string SegInverseAxisY = "InverseAxisY";

        #endregion

        #region Constructors

        public InnerAtomSetting_SetFixtureResult(InnerAtomBase innerAtomBase)
            : base(innerAtomBase)
        {
            IsRVisible = false;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Starts as empty text, not null. The atom's GetSettingValidState compares it with
        /// string.Empty, so a new setting counts as not configured.
        /// </summary>
        public string LineOutputRefID { get; set; } = string.Empty;

        /// <summary>
        /// Has no initializer. On load, an absent attribute gives AsAxisX.
        /// </summary>
        public BaseLineMode BaseLineMode { get; set; }

        public bool InverseAxisX { get; set; }
        public bool InverseAxisY { get; set; }
        #endregion

        #region Method

        #region DeSerialization
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            LineOutputRefID = ele.GetAttributeValue("LineOutputRefID", "");
            BaseLineMode = ele.GetAttributeValue(SegBaseLineMode, BaseLineMode.AsAxisX);
            InverseAxisX = ele.GetAttributeValue(SegInverseAxisX, false);
            InverseAxisY = ele.GetAttributeValue(SegInverseAxisY, false);
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            XElement element = base.DoSerialize();
            element.SetAttributeValue("LineOutputRefID", LineOutputRefID);
            element.SetAttributeValue(SegBaseLineMode, BaseLineMode);
            element.SetAttributeValue(SegInverseAxisX, InverseAxisX);
            element.SetAttributeValue(SegInverseAxisY, InverseAxisY);
            return element;
        }

        #endregion

        #endregion
    }
}
