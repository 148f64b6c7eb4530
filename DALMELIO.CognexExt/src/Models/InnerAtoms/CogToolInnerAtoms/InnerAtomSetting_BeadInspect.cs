/*
 * Holds the saved settings of a bead inspection step. The constructor creates a fresh Cognex bead
 * inspect tool. Serializing adds the auto-copy flag and the tool's XML content to the element the
 * base class builds. Deserializing reads them back in the same order, after the base content. The
 * file also declares the plain defect row that the inspection atom fills.
 */
namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    using System.Xml.Linq;

    using Cognex.VisionPro.EdgeInspect;

    using DALMELIO.CognexExt.Models.InnerAtoms.Base;
    using DALMELIO.Core.Serialization;
    using DALMELIO.Models.Base.Specific.Procedure;

    /// <summary>
    /// CogBeadInspectTool参数配置
    /// </summary>
    internal class InnerAtomSetting_BeadInspect : InnerAtomGlueSettingBase
    {
        public const string SegIsRunParamsAutoCopied = "IsRunParamsAutoCopied";

        public InnerAtomSetting_BeadInspect(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        {
            CogTool = new CogBeadInspectTool();
        }
        /// <summary>
        /// Train() sets this to true after it first copies the suggested run parameters, and it is
        /// saved with the settings. Later trainings then leave the current run parameters as they
        /// are.
        /// </summary>
        public bool IsRunParamsAutoCopied { get; set; }

        protected override XElement DoSerialize()
        {
            XElement ele = base.DoSerialize();
            ele.SetAttributeValue(SegIsRunParamsAutoCopied, IsRunParamsAutoCopied);
            ele.Add(GetCogToolXMLContent());

            return ele;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            this.IsRunParamsAutoCopied = XmlHelper.GetAttributeValue<bool>(ele, SegIsRunParamsAutoCopied);
            // If there is no "Tool" child, the tool created by the constructor stays in place with
            // its default parameters.
            var moduleEle = ele.Element("Tool");
            if (moduleEle != null)
            {
                this.SetCogToolContentFromXML(moduleEle);
            }
        }
    }

    /// <summary>
    /// One row per tool defect, built by GetDefects: Index counts from 1, Type is a translated
    /// label and Detail lists the matching enum names.
    /// </summary>
    public class BeadInspectDefect
    {
        public int Index { get; set; }
        public string Type { get; set; }
        public string Detail { get; set; }
    }
}
