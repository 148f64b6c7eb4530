/*
 * Holds two references whose values are treated as booleans, kept in list order left then right.
 * OnDeserialize reads them by position from the Parameter elements. CloneParammeter round-trips
 * through XML and then swaps in cloned references. CheckParametersValid resolves both values and
 * turns any failure into a Failed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using System.Xml.Linq;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    /// <summary>
    /// Parameter for two boolean references, stored as elements 0 (left) and 1 (right).
    /// </summary>
    public class XORParameter : OperationInputParameter
    {
        public RefParameterItem<string> RefCompareLeft { get; private set; }
        public RefParameterItem<string> RefCompareRight { get; private set; }
        public XORParameter(AtomLogicalOperationToolSetting atomSetting, ILogicalOperationItem owner)
             : base(atomSetting, owner)
        {
            this.RefCompareLeft = new RefParameterItem<string>(atomSetting) { PropertyName = "RefCompareLeft" };

            this.RefCompareRight = new RefParameterItem<string>(atomSetting) { PropertyName = "RefCompareRight" };
            this.Parameters.Add(RefCompareLeft);
            // These two adds give positions 0 and 1. OnDeserialize reads eles[0] into the left
            // item and eles[1] into the right one.
            this.Parameters.Add(RefCompareRight);
        }

        /// <summary>
        /// Each reference is removed and then added again. This keeps left before right in the
        /// list, which OnDeserialize depends on.
        /// </summary>
        public override IOperationParameter CloneParammeter()
        {
            var clone = new XORParameter(this.AtomSetting as AtomLogicalOperationToolSetting, this.Owner as ILogicalOperationItem);
            var ele = this.Serialize();
            // Deserialize fills the clone's constructor items from the copy, so the list is [left,
            // right] before the replacements below.
            clone.Deserialize(ele);

            var copiedRefItem = AtomSetting.CloneRefItem(RefCompareLeft.RefItem);
            // Trace of the list: [L, R]. Removing L and adding L' gives [R, L']; then removing R
            // and adding R' gives [L', R'].
            clone.Parameters.Remove(clone.RefCompareLeft);
            clone.RefCompareLeft = new RefParameterItem<string>(AtomSetting, copiedRefItem);
            clone.Parameters.Add(clone.RefCompareLeft);

            var copiedRefRightItem = AtomSetting.CloneRefItem(RefCompareRight.RefItem);
            clone.Parameters.Remove(clone.RefCompareRight);
            clone.RefCompareRight = new RefParameterItem<string>(AtomSetting, copiedRefRightItem);
            clone.Parameters.Add(clone.RefCompareRight);
            return clone;
        }
        /// <summary>
        /// Valid only when both sides cast to bool. A null or non-boolean value is logged and
        /// reported as Failed instead of throwing.
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            // Every path below assigns OK or Failed, so this starting value is not returned.
            StringOperationResultEnum result = StringOperationResultEnum.ParameterInvalid;
            try
            {
                // Unboxing null throws NullReferenceException and a non-bool value throws
                // InvalidCastException. If the left cast throws, the right value is never
                // resolved.
                var leftBool = (bool)GetParameterValue(RefCompareLeft);
                var rightBool = (bool)GetParameterValue(RefCompareRight);
                result = StringOperationResultEnum.OK;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("XORParameter CheckParametersValid: ", ex);
                result = StringOperationResultEnum.Failed;
            }
            return result;
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);

            // Throws when the SegParameters section is missing or has fewer than two Parameter
            // elements; any later elements are ignored.
            var eles = ele.Element(SegParameters).Elements("Parameter").ToList();
            this.RefCompareLeft.Deserialize(eles[0]);
            this.RefCompareRight.Deserialize(eles[1]);
        }
    }
}
