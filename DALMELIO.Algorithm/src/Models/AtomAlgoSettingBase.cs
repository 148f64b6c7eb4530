/*
 * Holds a setting's input-image reference together with the brightness range and colour map used
 * to display the image, and writes them to and reads them from XML. DoSerialize builds a "Setting"
 * element with the image reference as a child element and the other three values as attributes.
 * DoDeserialize reads the same names back into the existing InputImage instance, so the
 * constructor must create that reference first.
 */
using System.Xml.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Models.Base.Specific.Procedure.RefGeometry;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.Algorithm.Models
{
    /// <summary>
    /// Base setting that holds the input image reference and the display range and colour map for
    /// the image.
    /// </summary>
    public abstract class AtomAlgoSettingBase : AtomInputSettingBase, IAtomAlgorithm2DSetting
    {
        #region Seg

        /// <summary>
        /// These names are shared by DoSerialize and DoDeserialize, so changing one stops saved
        /// settings from loading.
        /// </summary>
        public const string SegInputImage = "InputImage";
        public const string SegMinRange = "MinRange";
        public const string SegMaxRange = "MaxRange";
        public const string SegColorMapMode = "ColorMapMode";

        #endregion

        #region Properties

        /// <summary>
        /// 亮度范围输入
        /// </summary>
        public int MaxRange { get; set; } = 65535;

        /// <summary>
        /// 伪彩模式
        /// </summary>
        public ColorMapMode ColorMapMode { get; set; } = ColorMapMode.Jet;

        #endregion

        public AtomAlgoSettingBase(IAtom atom)
        {
            Atom = atom;
            // DoDeserialize fills this reference in place, so it must exist before any load.
            InputImage = CreateRefItem<IVPImage>();
        }

        public IAtom Atom { get; }

        public RefItem<IVPImage> InputImage { get; set; }

        /// <summary>
        /// With MaxRange the default range is 0 to 65535, the full span of an unsigned 16-bit
        /// value.
        /// </summary>
        public int MinRange { get; set; } = 0;

        protected override XElement DoSerialize()
        {
            var element = new XElement("Setting");

            element.Add(new XElement(SegInputImage, InputImage.Serialize()));
            element.SetAttributeValue(SegMinRange, this.MinRange);
            element.SetAttributeValue(SegMaxRange, this.MaxRange);
            // The enum is written as its name, which DoDeserialize parses back into ColorMapMode.
            element.SetAttributeValue(SegColorMapMode, this.ColorMapMode);
            return element;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Throws if the InputImage element is missing. The other values keep their current
            // values when absent.
            InputImage.Deserialize(ele.Element(SegInputImage).Element("RefItem"));
            // Each current value is the fallback, so a freshly built setting keeps 0, 65535 and
            // Jet when an attribute is missing.
            this.MinRange = XmlHelper.GetAttributeValue<int>(ele, SegMinRange, this.MinRange);
            this.MaxRange = XmlHelper.GetAttributeValue<int>(ele, SegMaxRange, this.MaxRange);
            this.ColorMapMode = XmlHelper.GetAttributeValue<ColorMapMode>(ele, SegColorMapMode, this.ColorMapMode);
        }

    }
}
