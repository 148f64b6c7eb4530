/*
 * Holds the pyramid calibration parameters and the ROI setting for the atom, and writes them to
 * and reads them from XML under the Parameter and ROISetting elements.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Calibration;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Tools3D.PyramidCalibration
{
    public class AtomPyramidCalibrationSetting : AtomAlgoSettingSpecBase
    {
        private const string SegParameter = "Parameter";
        private const string SegROISetting = "ROISetting";
        
        public AtomPyramidCalibrationSetting(IAtom atom) : base(atom)
        {
            ROISetting = new(atom);
            Parameter = new PyramidCalibrationParameter();
        }
        public AlgoROISetting ROISetting { get; private set; }
        public PyramidCalibrationParameter Parameter { get; set; }
        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
            // Each part is wrapped in an element of its own name around whatever its Serialize
            // returns.
            ele.Add(new XElement(SegParameter, Parameter.Serialize()));
            ele.Add(new XElement(SegROISetting, ROISetting.Serialize()));
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            // The Parameter element must exist.
            Parameter.Deserialize(ele.Element(SegParameter));
            // ROISetting is read only when present, so XML without it keeps the constructor's
            // default.
            if (ele.Element(SegROISetting) != null)
            {
                // It is read from a child named ROISetting inside the wrapper element.
                ROISetting.Deserialize(ele.Element(SegROISetting)?.Element(SegROISetting));
            }
        }
    }
}
