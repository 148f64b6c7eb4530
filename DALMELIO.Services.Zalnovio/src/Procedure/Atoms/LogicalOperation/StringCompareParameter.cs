/*
 * Holds the inputs of a string comparison as three items in a fixed list order: left reference,
 * symbol and right reference. OnDeserialize fills them by position from the Parameter elements in
 * the SegParameters section. CloneParammeter first round-trips through Serialize and Deserialize,
 * then rebuilds the list in that same order with separately cloned references.
 * CheckParametersValid does no checking in this type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    /// <summary>
    /// Parameter for comparing two strings: left operand, symbol and right operand, stored as
    /// elements 0, 1 and 2.
    /// </summary>
    public class StringCompareParameter : OperationInputParameter
    {
        public RefParameterItem<string> RefCompareLeft { get; private set; }
        public ParameterItem<string> CompareSymbol { get; private set; }
        public RefParameterItem<string> RefCompareRight { get; private set; }
        public StringCompareParameter(AtomLogicalOperationToolSetting atomSetting, ILogicalOperationItem owner)
            : base(atomSetting, owner)
        {
            this.RefCompareLeft = new RefParameterItem<string>(atomSetting) { PropertyName = "RefCompareLeft" };
            this.CompareSymbol = new ParameterItem<string>() { PropertyName = "Symbol" };
            this.RefCompareRight = new RefParameterItem<string>(atomSetting) { PropertyName = "RefCompareRight" };
            // The Add order sets each item's index. Swapping two of these calls would make
            // OnDeserialize load one item from another item's element, for example the symbol from
            // the right reference's element.
            this.Parameters.Add(RefCompareLeft);
            this.Parameters.Add(CompareSymbol);
            this.Parameters.Add(RefCompareRight);
        }

        /// <summary>
        /// Single-character symbols compare string lengths. "==" and "!=" compare the text itself,
        /// so the two sets must stay distinct.
        /// </summary>
        public static readonly IDictionary<string, string> SymbolNamePairs = new Dictionary<string, string>
        {
            { "=", "StringLengthEqualTo" },
            { "≠", "StringLengthNotEqualTo" },
            { ">", "StringLengGreaterThan" },
            { "<", "StringLengLessThan" },
            { "≥", "StringLengGreaterThanOrEqualTo" },
            { "≤", "StringLengLessThanOrEqualTo" },
            {"==","StringEqualTo" },
            {"!=","StringNotEqualTo" },
        };

        /// <summary>
        /// Rebuilds the list in left, symbol, right order with cloned references, so the positions
        /// match what OnDeserialize reads.
        /// </summary>
        public override IOperationParameter CloneParammeter()
        {
            var clone = new StringCompareParameter(this.AtomSetting as AtomLogicalOperationToolSetting, this.Owner as ILogicalOperationItem);
            var ele = this.Serialize();
            clone.Deserialize(ele);
            // Deserialize has already filled the three constructor items. Clearing drops them, so
            // after the adds below the list holds exactly three entries instead of six.
            clone.Parameters.Clear();

            var copiedRefItem = this.AtomSetting.CloneRefItem(this.RefCompareLeft.RefItem);
            clone.RefCompareLeft = new RefParameterItem<string>(this.AtomSetting, copiedRefItem);
            clone.Parameters.Add(clone.RefCompareLeft);

            // The clone keeps its own CompareSymbol instance and copies only its value, through
            // the item's own serialize and deserialize pair.
            clone.CompareSymbol.Deserialize(this.CompareSymbol.Serialize());
            clone.Parameters.Add(clone.CompareSymbol);

            var copiedRefRightItem = this.AtomSetting.CloneRefItem(this.RefCompareRight.RefItem);
            clone.RefCompareRight = new RefParameterItem<string>(this.AtomSetting, copiedRefRightItem);
            clone.Parameters.Add(clone.RefCompareRight);
            return clone;
        }
        /// <summary>
        /// Always OK; the references are checked in LogicalOperationStringCompareItem.CheckValid.
        /// </summary>
        public override StringOperationResultEnum CheckParametersValid()
        {
            return StringOperationResultEnum.OK;
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // Throws when the SegParameters section is missing or holds fewer than three Parameter
            // elements; elements after index 2 are ignored.
            var eles = ele.Element(SegParameters).Elements("Parameter").ToList();
            this.RefCompareLeft.Deserialize(eles[0]);
            this.CompareSymbol.Deserialize(eles[1]);
            this.RefCompareRight.Deserialize(eles[2]);
        }
    }
}
