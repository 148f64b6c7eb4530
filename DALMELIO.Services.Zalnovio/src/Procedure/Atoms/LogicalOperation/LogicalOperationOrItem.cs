/*
 * Computes a logical OR over a variable-length list of parameter items. Each item is read in
 * Sequence order, turned into text and parsed as a boolean, and the result is true as soon as one
 * item is true. The list lives in the OrParameter returned by CreateParameter. CheckValid checks
 * every reference and warns on empty constants before execution. Clone builds a copy from this
 * item's serialized form and then gives it a separate clone of the parameter set.
 */
using System.Linq;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Infrastructure.Attributes;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    [Release("4.2.0.8000")]
    public class LogicalOperationOrItem : LogicalOperationItemBase
    {
        /// <summary>
        /// Shadows the base property with the concrete type; the getter uses a direct cast, so it
        /// throws InvalidCastException if the base holds a different parameter type.
        /// </summary>
        public new OrParameter OperationParameter
        {
            get { return (OrParameter)(base.OperationParameter); }
            set { base.OperationParameter = value; }
        }
        public LogicalOperationOrItem(AtomLogicalOperationToolSetting atomSetting)
            : base(atomSetting, LogicalOperationMethodEnums.OR)
        {
        }

        public override string DefaultName => "LogicBool";

        protected override DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation.IOperationParameter CreateParameter(AtomLogicalOperationToolSetting atom)
        {
            return new OrParameter(atom, this);
        }
        public override IOperationItem Clone(int squence)
        {
            var clone = new LogicalOperationOrItem(this.AtomSetting);
            var ele = Serialize();
            clone.Deserialize(ele);
            // The parameter set is replaced after Deserialize with the result of
            // OrParameter.CloneParammeter, which builds a new OrParameter, so the two items do not
            // share one parameter object.
            clone.OperationParameter = this.OperationParameter.CloneParammeter() as OrParameter;
            clone.Clone_ChangeInfo(squence, this.Name);
            return clone;
        }
        public override bool CheckValid()
        {
            bool ret = true;
            // An empty list makes the item invalid through the else branch, which sets ret to
            // false.
            if (this.OperationParameter.Parameters.Count > 0)
            {
                foreach (var item in this.OperationParameter.Parameters)
                {
                    var refParameterItem = item as IRefParameterItem;
                    // ret is overwritten for each item, so the loop stops at the first reference
                    // the setting rejects and returns false.
                    ret = AtomSetting.ValidateRefItem(refParameterItem.RefItem);
                    if (ret == false)
                        break;
                    else
                    {
                        var cpItem = item as ConvertableParameterItem;
                        // Only constant (non-reference) convertible items have their content
                        // checked; a null or empty value adds a warning to the build messages but
                        // leaves ret true, so it does not fail validation.
                        if (cpItem != null && cpItem.RefItem.IsReferenceMode == false)
                        {
                            var v = cpItem.Value;
                            if (v == null)
                            {
                                AtomSetting.Atom.AppendBuildMessage("0x00430725", $"{AtomSetting.Atom.DisplayName} { Name} : index {item.Sequence} : {TranslateHelper.Translate("Atom.LogicalTool.OR.Warning")}"
                                    , InfoType.Warn);
                            }
                            else if (v.ToString() == string.Empty && cpItem.RefItem.IsReferenceMode == false)
                            {
                                AtomSetting.Atom.AppendBuildMessage("0x00430726", $"{AtomSetting.Atom.DisplayName} { Name} : index {item.Sequence} : {TranslateHelper.Translate("Atom.LogicalTool.OR.Warning")}"
                                    , InfoType.Warn);

                            }
                        }
                    }
                }

            }
            else ret = false;
            return ret;
        }
        protected override bool OnExecute()
        {
            bool value = false;
            // Sorting by Sequence makes the first true item in display order end the loop; for
            // example, values false, true, false return true after the second item, and the third
            // is never read.
            foreach (var item in this.OperationParameter.Parameters.OrderBy(x => { return x.Sequence; }))
            {
                object parameterValue = null;
                if (item is ConvertableParameterItem)
                {
                    parameterValue = this.GetConvertableParameterFormatValue(item as ConvertableParameterItem);
                }
                else
                {
                    parameterValue = this.GetParameterValue(item);
                }
                // A null value is skipped; any other value must print as text that bool.Parse
                // accepts, such as "True" or "false", otherwise bool.Parse throws FormatException.
                if (parameterValue != null && bool.Parse(parameterValue.ToString()) == true)
                {
                    value = true;
                    break;
                }
            }
            // An empty list, or a list whose values are all false or null, returns false.
            return value;
        }
    }
}
