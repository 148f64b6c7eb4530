/*
 * Holds the single string reference that a NOT operation uses as input, and registers it in
 * Parameters at construction. Cloning builds a fresh instance, restores it from the serialized
 * form, then swaps its reference item for one built around the setting's CloneRefItem result.
 * Deserialization reads the first serialized Parameter element into that item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Infrastructure.Attributes;
using DALMELIO.Infrastructure.Extensions;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    public class NotParameter : OperationInputParameter
    {
        public RefParameterItem<string> RefItem { get; private set; }
        public NotParameter(AtomLogicalOperationToolSetting atomSetting, ILogicalOperationItem owner)
          : base(atomSetting, owner)
        {
            this.RefItem = new RefParameterItem<string>(atomSetting) { PropertyName = "RefItem" };
            this.Parameters.Add(RefItem);
        }
        public override IOperationParameter CloneParammeter()
        {
            var clone = new NotParameter(this.AtomSetting as AtomLogicalOperationToolSetting, this.Owner as ILogicalOperationItem);
            var ele = this.Serialize();
            clone.Deserialize(ele);

            var copiedRefItem = AtomSetting.CloneRefItem(RefItem.RefItem);
            // The constructor has already added a RefItem, so it is removed before the replacement
            // is added; this keeps exactly one item in Parameters.
            clone.Parameters.Remove(clone.RefItem);
            clone.RefItem = new RefParameterItem<string>(AtomSetting, copiedRefItem);
            clone.Parameters.Add(clone.RefItem);
            return clone;
        }
        public override StringOperationResultEnum CheckParametersValid()
        {
            StringOperationResultEnum result = StringOperationResultEnum.OK;
            // The value is unboxed as bool, so a null or non-bool value throws; otherwise the
            // result is OK whatever the boolean is.
            var BoolItem = (bool)GetParameterValue(this.RefItem) ? true : false;
            return result;
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            var eles = ele.Element(SegParameters).Elements("Parameter").ToList();
            // Expects the SegParameters element with at least one Parameter child; an empty list
            // throws ArgumentOutOfRangeException on eles[0].
            this.RefItem.Deserialize(eles[0]);
        }

    }
}
