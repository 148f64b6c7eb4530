/*
 * Base for tool parameters: Serialize creates a "VPParameter" element and lets the subclass fill
 * it. Deserialize hands the given element straight to DoDeserialize without looking for a child,
 * so the element DoSerialize filled is the one to pass back.
 */
using System;
using System.Xml.Linq;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Algorithm.Wrapper.Tool
{
    public abstract class VPToolParameterBase : ISerialize
    {
        public const String SegVPParameter = "VPParameter";

        public XElement Serialize()
        {
            XElement element = new XElement(SegVPParameter);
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
}
