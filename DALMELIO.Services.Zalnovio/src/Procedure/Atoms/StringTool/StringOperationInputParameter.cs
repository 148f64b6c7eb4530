/*
 * Parameters for a string operation that reads one input string. The class keeps the Input
 * reference and rejects a null input value. It writes and reads Input in its own Input element,
 * next to the shared parameter list.
 */
using System.Xml.Linq;
namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public abstract class StringOperationInputParameter : StringOperationParameterBase, IStringOperationInputParameter
    {
        public const string SegInputName = "Input";

        public StringOperationInputParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            Input = new RefParameterItem<string>(atomSetting);
        }

        public RefParameterItem<string> Input { get; set; }


        public override StringOperationResultEnum CheckParametersValid()
        {
            // The value resolves through the owning item. A reference to an earlier item's "@"
            // name therefore yields that item's last output, and a missing output gives
            // InputInValid.
            var input = GetParameterValue(Input);
            if (input == null)
                return StringOperationResultEnum.InputInValid;
            return StringOperationResultEnum.OK;
        }

        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            XElement eleInput = new XElement(SegInputName);
            ele.Add(eleInput);
            eleInput.Add(Input.Serialize());
            // The Input element receives the serialized parameter first. OnDeserialize reads it
            // back as the element's Parameter child.
            eleInput.Add(Input);

        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // Expects the Input element written by OnSerialize. If the element is absent, Element
            // returns null and the next line throws.
            var eleInput = ele.Element(SegInputName);
            Input.Deserialize(eleInput.Element("Parameter"));

        }

        public override bool ValidateRefItem()
        {
            // The single & evaluates both checks even when the first one fails.
            return base.ValidateRefItem() &
                SettingValidateRefItem(Input);
        }
    }
}
