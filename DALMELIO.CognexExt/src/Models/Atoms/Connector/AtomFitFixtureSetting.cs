/*
 * Holds the inputs of the fixture-fitting atom and converts them to and from XML. It stores
 * references to the image, the origin X and Y and the baseline object, along with the baseline
 * mode and two axis-inversion flags. References are written as child elements that each wrap a
 * RefItem element, and the scalar options are written as attributes on the same Setting element.
 * The constructor creates empty references; DoDeserialize replaces them with the loaded ones.
 */
using DALMELIO.Algorithm.Wrapper.Record;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Enums;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector;
using System.Xml.Linq;
using Cognex.VisionPro;

namespace DALMELIO.CognexExt.Models.Atoms.Connector
{
    /// <summary>
    /// 拟合夹具坐标系功能件设置
    /// </summary>
    public class AtomFitFixtureSetting : AtomInputSettingBase
    {
        #region 段信息FitFixtureSetting
        /// <summary>
        /// These strings are the XML element and attribute names, so changing one stops existing
        /// saved settings from loading that value.
        /// </summary>
        private const string SegImage = "Image";
        private const string SegX = "X";
        private const string SegY = "Y";
        private const string SegBaseLine = "BaseLine";
        private const string SegBaseLineMode = "BaseLineMode";
        private const string SegInverseAxisX = "InverseAxisX";
        private const string SegInverseAxisY = "InverseAxisY";
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="atom">功能件对象</param>
        public AtomFitFixtureSetting(AtomFitFixture atom)
        {
            // Image, X and Y start as empty typed references, and the baseline starts as an
            // untyped object reference.
            Atom = atom;
            Image = CreateRefItem<ICogImage>();
            X = CreateRefItem<double>();
            Y = CreateRefItem<double>();
            // This reference is typed as object because AtomFitFixture.DoRun accepts either a
            // CogLine or a VPLine here.
            BaseLine = CreateRefItem<object>();
        }

        #region 序列化

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <param name="ele">ele</param>
        protected override void DoDeserialize(XElement ele)
        {
            // Each of the four child elements must be present: Element returns null for a missing
            // name, and the chained Element call would then throw.
            Image = CreateRefItem(ele.Element(SegImage).Element("RefItem"), null) as RefItem<ICogImage>;
            X = CreateRefItem(ele.Element(SegX).Element("RefItem"), null) as RefItem<double>;
            Y = CreateRefItem(ele.Element(SegY).Element("RefItem"), null) as RefItem<double>;
            BaseLine = CreateRefItem(ele.Element(SegBaseLine).Element("RefItem"), null) as RefItem<object>;
            // Missing attributes fall back to AsAxisX and to no axis inversion.
            BaseLineMode = ele.GetAttributeValue(SegBaseLineMode, BaseLineMode.AsAxisX);
            InverseAxisX = ele.GetAttributeValue(SegInverseAxisX, false);
            InverseAxisY = ele.GetAttributeValue(SegInverseAxisY, false);
        }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <returns>XElement</returns>
        protected override XElement DoSerialize()
        {
            // The element order here matches the lookups in DoDeserialize, which search by name.
            var ele = new XElement("Setting");
            ele.Add(new XElement(SegImage, Image.Serialize()));
            ele.Add(new XElement(SegX, X.Serialize()));
            ele.Add(new XElement(SegY, Y.Serialize()));
            ele.Add(new XElement(SegBaseLine, BaseLine.Serialize()));
            // Enum and bool values are written as attributes, which GetAttributeValue reads back
            // with the defaults above.
            ele.SetAttributeValue(SegBaseLineMode, BaseLineMode);
            ele.SetAttributeValue(SegInverseAxisX, InverseAxisX);
            ele.SetAttributeValue(SegInverseAxisY, InverseAxisY);
            return ele;
        }

        #endregion

        /// <summary>
        /// 功能件对象
        /// </summary>
        public AtomFitFixture Atom { get; }

        #region 参数属性 
        /// <summary>
        /// 输入图像
        /// </summary>
        public RefItem<ICogImage> Image { get; set; }

        /// <summary>
        /// 坐标系原点
        /// </summary>
        public RefItem<double> X { get; set; }
        /// <summary>
        /// The Y coordinate of the origin, used with X as the translation of the fitted transform.
        /// </summary>
        public RefItem<double> Y { get; set; }
        /// <summary>
        /// This reference can point to a CogLine, whose rotation is in radians, or a VPLine, whose
        /// rotation is in degrees.
        /// </summary>
        public RefItem<object> BaseLine { get; set; }
        /// <summary>
        /// Chooses whether the baseline gives the X axis directly or the Y axis, in which case
        /// DoRun subtracts π/2.
        /// </summary>
        public BaseLineMode BaseLineMode { get; set; }
        /// <summary>
        /// When set, DoRun uses a scale of -1 on the matching axis and mirrors it.
        /// </summary>
        public bool InverseAxisX { get; set; }
        public bool InverseAxisY { get; set; }
        #endregion
    }
}
