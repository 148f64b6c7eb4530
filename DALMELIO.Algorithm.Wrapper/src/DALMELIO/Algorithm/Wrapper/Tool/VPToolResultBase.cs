/*
 * Base types for tool results that serialize to XML: Serialize wraps the subclass's DoSerialize
 * output in a VPResult element, and Deserialize hands the element straight to DoDeserialize.
 */
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.Wrapper.Tool
{
    public abstract class VPToolResultBase : ISerialize
    {
        public const string SegVPResult = "VPResult";
        public XElement Serialize()
        {
            XElement element = new XElement(SegVPResult);
            DoSerialize(element);
            return element;
        }
        public void Deserialize(XElement element)
        {
            DoDeserialize(element);
        }

        protected abstract void DoSerialize(XElement element);
        protected abstract void DoDeserialize(XElement element);
    }

    public class VPToolResultOutputBase : VPToolResultBase
    {
        /// <summary>
        /// DoSerialize and DoDeserialize below are both empty, so Success and ErrorCode are neither
        /// written to nor read from XML.
        /// </summary>
        public bool Success { set; get; } = true;
        public string ErrorCode { set; get; } = string.Empty;

        protected override void DoDeserialize(XElement element)
        {
        }
        protected override void DoSerialize(XElement element)
        {
        }
    }
}
