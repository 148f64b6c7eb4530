/*
 * Serialize creates a "FormatContext" element, stamps it with the Name attribute and then lets
 * subclasses add their attributes through OnSerialize. Deserialize only forwards to OnDeserialize
 * and never reads Name back, since each subclass returns a fixed name.
 */
using System.Xml.Linq;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    public abstract class TypeConversionFormatContextBase : ITypeConversionFormatContext
    {
        public const string SegTypeFormatContext = "FormatContext";

        public abstract string Name { get; }
        public abstract ITypeConversionFormatContext Clone();

        public void Deserialize(XElement ele)
        {
            OnDeserialize(ele);
        }

        public XElement Serialize()
        {
            var ele = new XElement(SegTypeFormatContext);
            ele.SetAttributeValue("Name", Name);
            OnSerialize(ele);
            return ele;
        }

        protected virtual void OnDeserialize(XElement ele)
        {
        }

        protected virtual void OnSerialize(XElement ele)
        {
        }
    }


}
