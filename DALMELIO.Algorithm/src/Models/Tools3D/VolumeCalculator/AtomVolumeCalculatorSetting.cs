/*
 * Settings for the volume calculator: ROI, base-plane reference, tool parameters, volume limits
 * and a display flag. They are all stored in one XElement. Scalar values go in as attributes,
 * while Parameter, BasePlane and ROISetting go in as wrapped child elements. The constructor
 * creates those three objects, so deserialization fills existing instances instead of creating new
 * ones.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.VolumeCalculator;
using DALMELIO.Core.Geometry;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;

namespace DALMELIO.Algorithm.Models.Tools3D.VolumeCalculator
{
    /// <summary>
    /// 参数
    /// </summary>
    public class AtomVolumeCalculatorSetting : AtomAlgoSettingSpecBase
    {
        public AtomVolumeCalculatorSetting(IAtom atom) : base(atom)
        {
            ROISetting = new AlgoROISetting(atom);
            BasePlane = CreateRefItem<VPPlane3D>();
            Parameter = new VolumeCalculatorParameter();
        }

        public AlgoROISetting ROISetting { get; private set; }

        /// <summary>
        /// Serialized with the other settings. AtomVolumeCalculator.DoRun reads
        /// ROISetting.MatchRegion, not this property.
        /// </summary>
        public MatchRegion MatchRegion { get; set; } = MatchRegion.All;

        public bool ControlZ { get; set; }

        /// <summary>
        /// 基础平台
        /// </summary>
        public RefItem<VPPlane3D> BasePlane { get; set; }

        /// <summary>
        /// 体积计算参数
        /// </summary>
        public VolumeCalculatorParameter Parameter { get; set; }

        /// <summary>
        /// 启用体积限制
        /// </summary>
        public bool EnableVolumeLimit { get; set; } = true;

        /// <summary>
        /// 体积上限
        /// </summary>
        public double VolumeUpLimit { get; set; } = 100;

        /// <summary>
        /// 体积下限
        /// </summary>
        public double VolumeDownLimit { get; set; } = -100;

        public bool ShowCalculateRegion { get; set; } = false;

        #region 序列化
        private const string SegControlZ = "ControlZ";
        private const string SegBasePlane = "BasePlane";
        private const string SegShowCalculateRegion = "ShowCalculateRegion";
        private const string SegParameter= "Parameter";

        private const string SegEnableVolumeLimit = "EnableVolumeLimit";
        private const string SegVolumeUpLimit = "VolumeUpLimit";
        private const string SegVolumeDownLimit = "VolumeDownLimit";
        private const string SegROISetting = "ROISetting";
        private const string SegMatchRegion = "MatchRegion";

        protected override XElement DoSerialize()
        {
            var ele = base.DoSerialize();
 
            ele.SetAttributeValue(SegControlZ, ControlZ);
            ele.SetAttributeValue(SegShowCalculateRegion, ShowCalculateRegion);

            ele.SetAttributeValue(SegEnableVolumeLimit, EnableVolumeLimit);
            ele.SetAttributeValue(SegVolumeUpLimit, VolumeUpLimit);
            ele.SetAttributeValue(SegVolumeDownLimit, VolumeDownLimit);

            ele.SetAttributeValue(SegMatchRegion, MatchRegion);
            // Each child object is wrapped in its own element. DoDeserialize expects a "RefItem"
            // child inside the BasePlane wrapper and a "ROISetting" child inside the ROISetting
            // wrapper.
            ele.Add(new XElement(SegParameter, Parameter.Serialize()));
            ele.Add(new XElement(SegBasePlane, BasePlane.Serialize()));
            ele.Add(new XElement(SegROISetting, ROISetting.Serialize()));
            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);

            ControlZ = ele.GetAttributeValue(SegControlZ, false);
            ShowCalculateRegion = ele.GetAttributeValue(SegShowCalculateRegion, false);
            // The defaults apply when an attribute is absent. EnableVolumeLimit then becomes
            // false, although a new setting starts with true.
            EnableVolumeLimit = ele.GetAttributeValue(SegEnableVolumeLimit, false);
            VolumeUpLimit = ele.GetAttributeValue(SegVolumeUpLimit, 100D);
            VolumeDownLimit = ele.GetAttributeValue(SegVolumeDownLimit, -100D);
            MatchRegion = ele.GetAttributeValue(SegMatchRegion, MatchRegion.All);

            // The BasePlane and ROISetting wrappers are required. If either is missing, the
            // chained Element call throws.
            Parameter.Deserialize(ele.Element(SegParameter));
            BasePlane.Deserialize(ele.Element(SegBasePlane).Element("RefItem"));
            ROISetting.Deserialize(ele.Element(SegROISetting).Element(SegROISetting));
        }
        #endregion
    }
}
