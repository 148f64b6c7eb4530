/*
 * Parameter set for the case-conversion operation: it appends a Case item, defaulting to ToUpper,
 * after the base input parameters and requires it to have a value. Loading restores Case from the
 * last Parameter element, and cloning copies through XML and then gives the copy its own reference
 * to the input.
 */
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    public class StringCaseParameter : StringOperationInputParameter
    {
        /// <summary>
        /// 大小写
        /// </summary>
        public ParameterItem<StringCaseEnums> Case { get; }

        public StringCaseParameter(StringToolAtomSetting atomSetting, IStringOperationItem owner) : base(atomSetting, owner)
        {
            // Added after the base parameters, which is the order OnDeserialize relies on when it
            // reads the last element.
            this.Case = new ParameterItem<StringCaseEnums>() { PropertyName = "Case", Value = StringCaseEnums.ToUpper };
            this.Parameters.Add(this.Case);
        }

        public override StringOperationResultEnum CheckParametersValid()
        {

            var result = base.CheckParametersValid();
            if (result != StringOperationResultEnum.OK)
            {
                return result;
            }

            // A base result other than OK is returned first; only then does a Case with no value
            // count as invalid.
            if (this.GetParameterValue(this.Case) == null)
            {
                return StringOperationResultEnum.ParameterInvalid;
            }
            return StringOperationResultEnum.OK;
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement ele)
        {
            base.OnDeserialize(ele);
            // Takes the last Parameter element, since Case is added after the base parameters.
            var eles = ele.Element(SegParameters).Elements(ParameterItem.SegParameterItem).ToList();

            this.Case.Deserialize(eles.Last());
        }

        public override IStringOperationParameter CloneParammeter()
        {
            // The XML round trip copies the plain values, then Input is replaced by a new
            // RefParameterItem over a cloned reference item so the copy does not share the
            // original's input reference.
            StringCaseParameter parameter = new StringCaseParameter(this.AtomSetting, Owner);
            var ele = this.Serialize();
            parameter.Deserialize(ele);
            var refItem = this.AtomSetting.CloneRefItem(this.Input.RefItem, true);
            parameter.Input = new RefParameterItem<string>(AtomSetting, refItem);
            return parameter;
        }
    }
}
