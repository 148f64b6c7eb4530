/*
 * Implements the AND operation over an AndParameter list. CheckValid rejects an empty list or an
 * unresolvable reference, and it only warns when a literal value is null or empty. OnExecute reads
 * the items in Sequence order and returns true only if every value parses as true. It stops at the
 * first null or false value.
 */
using System;
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    public class LogicalOperationAndItem : LogicalOperationItemBase
    {
        public LogicalOperationAndItem(AtomLogicalOperationToolSetting atomSetting) : base(atomSetting, LogicalOperationMethodEnums.And)
        {
        }

        public new AndParameter OperationParameter
        {
            // The cast relies on CreateParameter always producing an AndParameter.
            get => (AndParameter)base.OperationParameter;
            set => base.OperationParameter = value;
        }

        public override string DefaultName => "LogicBool";
        protected override IOperationParameter CreateParameter(AtomLogicalOperationToolSetting atom)
        {
            return new AndParameter(atom, this);
        }

        /// <summary>
        /// Serializing and then deserializing copies the attributes and parameters. The parameter
        /// object is then replaced by a CloneParammeter copy, and Clone_ChangeInfo applies the new
        /// sequence, name and output flag.
        /// </summary>
        public override IOperationItem Clone(int squence)
        {
            var item = new LogicalOperationAndItem(AtomSetting);
            var ele = this.Serialize();
            item.Deserialize(ele);
            item.OperationParameter = this.OperationParameter.CloneParammeter() as AndParameter;
            item.Clone_ChangeInfo(squence, this.Name);
            return item;
        }

        public override bool CheckValid()
        {
            bool valid = true;
            // An AND with no operands is invalid.
            if (this.OperationParameter.Parameters.Count > 0)
            {
                foreach (var item in this.OperationParameter.Parameters)
                {

                    // Each item is read through IRefParameterItem, and checking stops at the first
                    // reference that fails ValidateRefItem.
                    var refParameterItem = item as IRefParameterItem;
                    valid = AtomSetting.ValidateRefItem(refParameterItem.RefItem);
                    if (!valid)
                    {
                        break;
                    }

                    var convtlItem = item as ConvertableParameterItem;
                    // Only convertible items in literal mode have their values checked. A null
                    // value and an empty value each raise a warning with its own code, but neither
                    // one changes valid.
                    if (convtlItem != null && !convtlItem.RefItem.IsReferenceMode)
                    {
                        var value = convtlItem.Value;
                        if (value == null)
                        {
                            AtomSetting.Atom.AppendBuildMessage("0x00430723",
                                    string.Format("{0} {1} : index {2} : {3}", AtomSetting.Atom.DisplayName, this.Name, item.Sequence, TranslateHelper.Translate("Atom.LogicalTool.And.Warning")),
                                    DALMELIO.Models.Base.Specific.InfoType.Warning
                                    );
                        }
                        else if (value.ToString() == String.Empty && !convtlItem.RefItem.IsReferenceMode)
                        {
                            AtomSetting.Atom.AppendBuildMessage("0x00430724",
                                    string.Format("{0} {1} : index {2} : {3}", AtomSetting.Atom.DisplayName, this.Name, item.Sequence, TranslateHelper.Translate("Atom.LogicalTool.And.Warning")),
                                    DALMELIO.Models.Base.Specific.InfoType.Warning
                                    );
                        }
                    }

                }
            }
            else
            {
                valid = false;
            }



            return valid;
        }

        protected override bool OnExecute()
        {
            bool value = true;
            foreach (var item in OperationParameter.Parameters.OrderBy(x => x.Sequence))
            {
                object result = null;
                if (item is ConvertableParameterItem convertedItem)
                {
                    result = this.GetConvertableParameterFormatValue(convertedItem);
                }
                else
                {
                    result = this.GetParameterValue(item);
                }
                // bool.Parse accepts only "True" or "False" (case-insensitive) and throws on any
                // other text, which Execute catches as Failed. For values "True", "false", "x",
                // the loop stops at "false" and never parses "x".
                if (result == null || !bool.Parse(result.ToString()))
                {
                    value = false;
                    break;
                }
            }
            return value;
        }
    }
}
