/*
 * Holds caliper settings shared by caliper parameter types and stores each one as an attribute,
 * with enums written by name. On load, numeric settings fall back to their current value, so a
 * missing attribute keeps what the object held. Enum settings fall back to fixed members.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Caliper
{
    using System.Xml.Linq;

    using WelmeFen;
    
    using DALMELIO.Core.Serialization;

    public abstract class CaliperParameterBase : VPToolParameterBase
    {
        public const string SegEdgeThreshold = "EdgeThreshold";
        public const string SegSmoothKernelSize = "SmoothKernelSize";
        public const string SegEdgeMode = "EdgeMode";
        public const string SegEdgeTransation1 = "EdgeTransation1";
        public const string SegEdgeTransation2 = "EdgeTransation2";
        public const string SegEdgePairWidth = "EdgePairWidth";
        public const string SegSwitchPoint = "SwitchPoint";

        /// <summary>
        /// Stored as a double here; CaliperTool narrows it to float when filling the native
        /// parameter struct.
        /// </summary>
        public double EdgeThreshold { get; set; } = 10;

        public int SmoothKernelSize { get; set; } = 3;

        /// <summary>
        /// Has no initializer, so a new object holds the enum's zero member, while a missing
        /// attribute on load gives SingleEdge.
        /// </summary>
        public DalreNo_Enum_LineLocationTool_EdgeMode EdgeMode { get; set; }

        public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransation1 { get; set; } =
            DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleLightToDark;

        /// <summary>
        /// Likewise starts as the enum's zero member, but loads as SingleDarkToLight when the
        /// attribute is absent.
        /// </summary>
        public DalreNo_Enum_CaliperTool_SingleEdgeTransition EdgeTransation2 { get; set; }

        public double EdgePairWidth { get; set; } = 10;

        public DalreNo_Enum_CaliperTool_SwitchPoint SwitchPoint { get; set; } =
            DalreNo_Enum_CaliperTool_SwitchPoint.BestPoint;

        protected override void DoSerialize(XElement element)
        {
            element.SetAttributeValue(SegEdgeThreshold, EdgeThreshold);
            element.SetAttributeValue(SegSmoothKernelSize, SmoothKernelSize);
            element.SetAttributeValue(SegEdgeMode, EdgeMode);
            element.SetAttributeValue(SegEdgeTransation1, EdgeTransation1);
            element.SetAttributeValue(SegEdgeTransation2, EdgeTransation2);
            element.SetAttributeValue(SegEdgePairWidth, EdgePairWidth);
            element.SetAttributeValue(SegSwitchPoint, SwitchPoint);
        }

        protected override void DoDeserialize(XElement element)
        {
            // Passing EdgeThreshold as the fallback means an element without it keeps 10 on a new
            // object, or whatever value was set before.
            EdgeThreshold = XmlHelper.GetAttributeValue(element, SegEdgeThreshold, EdgeThreshold);
            SmoothKernelSize = XmlHelper.GetAttributeValue(element, SegSmoothKernelSize, SmoothKernelSize);
            EdgeMode = XmlHelper.GetAttributeValue(element, SegEdgeMode, DalreNo_Enum_LineLocationTool_EdgeMode.SingleEdge);
            EdgeTransation1 = XmlHelper.GetAttributeValue(element, SegEdgeTransation1, DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleLightToDark);

            EdgeTransation2 = XmlHelper.GetAttributeValue(element, SegEdgeTransation2, DalreNo_Enum_CaliperTool_SingleEdgeTransition.SingleDarkToLight);
            EdgePairWidth = XmlHelper.GetAttributeValue(element, SegEdgePairWidth, EdgePairWidth);
            SwitchPoint = XmlHelper.GetAttributeValue(element, SegSwitchPoint, DalreNo_Enum_CaliperTool_SwitchPoint.BestPoint);
        }
    }
}
