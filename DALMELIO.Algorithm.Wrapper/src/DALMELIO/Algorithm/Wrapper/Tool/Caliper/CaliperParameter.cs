/*
 * Adds a maximum count to the shared caliper settings, stored as a MaxCount attribute after the
 * base attributes.
 */
namespace DALMELIO.Algorithm.Wrapper.Tool.Caliper
{
    using System.Xml.Linq;

    using DALMELIO.Core.Serialization;
    
    public class CaliperParameter : CaliperParameterBase
    {
        public const string SegMaxCount = "MaxCount";

        public int MaxCount { get; set; }  = 1;

        protected override void DoSerialize(XElement element)
        {
            base.DoSerialize(element);

            element.SetAttributeValue(SegMaxCount, MaxCount);
        }

        protected override void DoDeserialize(XElement element)
        {
            base.DoDeserialize(element);

            // A missing attribute gives 0, not the property's initial value of 1.
            MaxCount = XmlHelper.GetAttributeValue(element, SegMaxCount, 0);
        }
    }
}
