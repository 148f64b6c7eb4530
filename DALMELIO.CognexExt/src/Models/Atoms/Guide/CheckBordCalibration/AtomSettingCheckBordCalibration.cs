/*
 * Keeps the checkerboard calibration step's settings, a reference to its input image and an inner
 * calibration atom, and writes them as two child segments of one "Setting" element that are read
 * back by the same segment names.
 */
using Cognex.VisionPro;
using System.Xml.Linq;
using DALMELIO.CognexExt.Models.Atoms.Guide.Calibration;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure;

namespace DALMELIO.CognexExt.Models.Atoms.Guide.CheckBordCalibration
{
    public class AtomSettingCheckBordCalibration : AtomInputSettingBase
    {
        private const string SegRefImage = "RefImage";
        private const string SegCheckBordCalibration = "CheckBordCalibration";
        private const string SegInputImage = "InputImage";

        public RefInputItem RefImage { get; set; }

        public InnerAtom_CheckBordCalibration CheckBordCalibration { get; set; }

        public AtomSettingCheckBordCalibration()
        {
            // The reference is stored under "InputImage" but serialized inside the "RefImage"
            // segment.
            RefImage = CreateRefInputItem(SegInputImage, typeof(ICogImage));
            // The inner atom comes from the register under the same key used as its segment name;
            // the owning step later sets its calibration file name and input image.
            this.CheckBordCalibration=InnerAtomRegister.CreateInnerAtom(SegCheckBordCalibration, null) as InnerAtom_CheckBordCalibration;
        }

        protected override void DoDeserialize(XElement ele)
        {
            // Both segments are required, and a missing one throws.
            CheckBordCalibration.Deserialize(ele.Element(SegCheckBordCalibration).Element("Atom"));
            //图像输入
            RefImage.Deserialize(ele.Element(SegRefImage).Element("RefInputItem"));
        }

        /// <summary>
        /// DoDeserialize looks for "Atom" and "RefInputItem" under these segments, so the inner
        /// Serialize outputs must carry those root names.
        /// </summary>
        protected override XElement DoSerialize()
        {
            var re = new XElement("Setting");
            re.Add(new XElement(SegCheckBordCalibration, CheckBordCalibration.Serialize()));
            re.Add(new XElement(SegRefImage, RefImage.Serialize()));
            return re;
        }
    }
}
