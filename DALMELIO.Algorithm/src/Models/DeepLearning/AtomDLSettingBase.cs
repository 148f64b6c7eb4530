/*
 * Common settings for deep-learning atoms: the ROI setting, a model path reference, the CPU core
 * count, a search-region display flag and a GPU flag, all read from and written to XML. The
 * CpuCoreNum and UseGPU setters mark the owning atom's ParamsChanged, including when they are set
 * during deserialization.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.DeepLearning;
using DALMELIO.Core;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.DeepLearning
{
    public abstract class AtomDLSettingBase : AtomAlgoSettingSpecBase
    {
        private const string SegDLModelPath = "DLModelPath";
        private const string SegROISetting = "ROISetting";

        /// <summary>
        /// Cast with as; if the atom is not an AtomDLBase this is null, and the CpuCoreNum and
        /// UseGPU setters then throw.
        /// </summary>
        public AtomDLBase AtomDL;

        public AlgoROISetting ROISetting { get; private set; }
        public RefItem<string> DLModelPath { get; set; }
        public int CpuCoreNum
        {
            get => _cpuCoreNum;
            set
            {
                // Values below 1 are clamped, so 0 or -3 become 1.
                if (value < 1)
                {
                    value = 1;
                }
                _cpuCoreNum = value;
                AtomDL.ParamsChanged = true;

            }
        }
        public bool ShowSearchRegion { get; set; } = true;

        public bool UseGPU
        {
            get => _useGPU;
            set
            {
                _useGPU = value;
                AtomDL.ParamsChanged = true;
            }
        }
        /// <summary>
        /// The initializers assign the backing fields directly, so construction does not touch
        /// ParamsChanged.
        /// </summary>
        private int _cpuCoreNum = 4;
        private bool _useGPU = true;

        public AtomDLSettingBase(IAtom atom) : base(atom)
        {
            AtomDL = atom as AtomDLBase;
            DLModelPath = CreateRefItem<string>();

            DLModelPath.CustomValue = string.Empty;
            ROISetting = new AlgoROISetting(atom);
        }

        /// <summary>
        /// Expects a DLModelPath element with a RefItem child; without it, Element returns null and
        /// the chained call throws. Missing attributes fall back to 4 cores, false for
        /// ShowSearchRegion (unlike its true initializer) and true for UseGPU.
        /// </summary>
        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            XElement roielem = ele.Element(SegROISetting);

            ROISetting.Deserialize(roielem);

            DLModelPath.Deserialize(ele.Element(SegDLModelPath).Element("RefItem"));
            CpuCoreNum = XmlHelper.GetAttributeValue<int>(ele, nameof(CpuCoreNum), 4);
            ShowSearchRegion = XmlHelper.GetAttributeValue<bool>(ele, nameof(ShowSearchRegion), false);
            UseGPU = XmlHelper.GetAttributeValue<bool>(ele, nameof(UseGPU), true);
        }

        /// <summary>
        /// Writes what DoDeserialize reads: the ROI and model path as child elements and the
        /// scalars as attributes.
        /// </summary>
        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            ele.Add(ROISetting.Serialize());
            ele.Add(new XElement(SegDLModelPath, DLModelPath.Serialize()));
            ele.SetAttributeValue(nameof(CpuCoreNum), CpuCoreNum);
            ele.SetAttributeValue(nameof(ShowSearchRegion), ShowSearchRegion);
            ele.SetAttributeValue(nameof(UseGPU), UseGPU);
            return ele;
        }


        /// <summary>
        /// Sets the ROI setting's match region to All.
        /// </summary>
        public void CreateROI()
        {
            ROISetting.ChangeMatchRegion(MatchRegion.All, false);
        }
    }
}
