/*
 * Parameters for a trim operation: Input plus a Trim mode that defaults to Start. Trim is the only
 * entry in Parameters, so it is written and read back as the first Parameter element. Validation
 * runs the base Input check and then requires a non-null mode.
 */
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringTrimParameter : StringOperationInputParameter
    {
        public ParameterItem<StringTrimEnums> Trim { get; }

        public StringTrimParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            Trim = new ParameterItem<StringTrimEnums> {
                PropertyName = "Trim",
                Value = StringTrimEnums.Start
            };
            Parameters.Add(Trim);
        }

        public override StringOperationResultEnum CheckParametersValid()
        {
            var rtn = base.CheckParametersValid();
            if (rtn != StringOperationResultEnum.OK) return rtn;

            // Trim is a plain ParameterItem, so resolution returns its Value directly.
            if (GetParameterValue(Trim) == null) return StringOperationResultEnum.ParameterInvalid;
            return StringOperationResultEnum.OK;
        }
        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // If no Parameter element exists, FirstOrDefault passes null to Trim.Deserialize.
            var x = ele.Element(SegParameters).Elements("Parameter").FirstOrDefault();
            Trim.Deserialize(x);
        }

        /// <summary>
        /// The serialize and deserialize round trip carries the Trim value over. Only Input is
        /// replaced, with a parameter wrapping the ref item that CloneRefItem returns.
        /// </summary>
        public override IStringOperationParameter CloneParammeter()
        {

            var rtn = new StringTrimParameter(AtomSetting, Owner);
            var eleSelf = this.Serialize();
            rtn.Deserialize(eleSelf);

            var inputRef = AtomSetting.CloneRefItem(Input.RefItem, true);
            rtn.Input = new RefParameterItem<string>(AtomSetting, inputRef);
            return rtn;
        }
    }
}
