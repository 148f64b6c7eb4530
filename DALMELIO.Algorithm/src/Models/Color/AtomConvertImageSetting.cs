/*
 * Extends the color setting base with a ConvertImageParameter. The base class fields are written
 * first, and the parameter is saved as a child element named after the property, then read back
 * from that element.
 */
using System.Xml.Linq;
using DALMELIO.Algorithm.Wrapper.Tool.Color.ConvertImage;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Algorithm.Models.Color
{
    public class AtomConvertImageSetting : AtomColorSettingBase
    {
        private const string SegParameter = nameof(Parameter);

        public AtomConvertImageSetting(IAtom atom)
            : base(atom)
        {
            // A default parameter instance exists from construction, so DoDeserialize always has
            // an object to fill.
            this.Parameter = new ConvertImageParameter();
        }

        public ConvertImageParameter Parameter { get; set; }

        protected override XElement DoSerialize()
        {
            var result = base.DoSerialize();
            result.Add(new XElement(SegParameter, this.Parameter.Serialize()));
            return result;
        }

        protected override void DoDeserialize(XElement ele)
        {
            base.DoDeserialize(ele);
            this.Parameter.Deserialize(ele.Element(SegParameter));
        }
    }
}
