/*
 * Holds the image reference and the inner calibration atom used by AtomCalibForRunMode. The
 * constructor obtains the inner atom from InnerAtomRegister under the key "CalibForRunMode" and
 * creates a reference typed as ICogImage. DoSerialize writes the inner atom's XML followed by the
 * RefImage XML under a Setting element. DoDeserialize finds them again by the "Atom" and "RefItem"
 * element names.
 */
using Cognex.VisionPro;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.InnerAtoms;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms
{
    /// <summary>
    /// 九点标定平台标定部署流程的输入参数类。
    /// </summary>
    public class AtomSettingCalibForRunMode : AtomInputSettingBase
    {
        private const string SegInnerAtom = "Atom";

        /// <summary>
        /// 输入原图
        /// </summary>
        public RefItemBase RefImage { get; set; }

        /// <summary>
        /// 内部的标定部署流程。
        /// </summary>
        internal InnerAtom_CalibForRunMode CalibForRunModeInnerAtom { get; set; }

        /// <summary>
        /// 输入参数类的构造函数。
        /// </summary>
        /// <param name="atom">拥有该参数对象的流程。</param>
        public AtomSettingCalibForRunMode(IAtom atom)
        {
            // The as cast leaves the property null if the registry returns anything other than an
            // InnerAtom_CalibForRunMode.
            this.CalibForRunModeInnerAtom = InnerAtomRegister.CreateInnerAtom("CalibForRunMode", null, null) as InnerAtom_CalibForRunMode;

            this.RefImage = this.CreateRefItem(typeof(ICogImage));
        }


        #region 重写方法
        protected override void DoDeserialize(XElement ele)
        {
            XElement innerAtomEle = ele.Element(SegInnerAtom);
            XElement refImageEle = ele.Element("RefItem");
            // The inner atom's element is optional; when it is absent, the freshly created inner
            // atom keeps its default state.
            if (innerAtomEle != null)
            {
                this.CalibForRunModeInnerAtom.Deserialize(innerAtomEle);
            }
            this.RefImage.Deserialize(refImageEle);
        }

        protected override XElement DoSerialize()
        {
            XElement result = new XElement("Setting");
            // DoDeserialize can find this element only if the inner atom's Serialize names it
            // "Atom".
            XElement innerAtomEle = CalibForRunModeInnerAtom.Serialize();
            result.Add(innerAtomEle);
            XElement refItemEle = RefImage.Serialize();
            result.Add(refItemEle);
            return result;
        }
        #endregion
    }
}
