/*
 * Holds the inputs of a numeric comparison. Parameters contains a left and a right double
 * reference with a comparison symbol between them. Each side also has a CalculatorSetting that
 * sits outside Parameters and is serialized under its own element. OnDeserialize reads those
 * sections back, then restores the three parameter items by position 0, 1 and 2. Each reference
 * passes through CheckNode, which rewrites a stored non-double type as a constant double. Cloning
 * uses a separate deserializer that skips the calculator sections, rebuilds Parameters in the same
 * order with copied references, and clones the calculator settings directly.
 */
using System.CodeDom;
using System;
using System.Collections.Generic;
using System.Linq;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.CommonOperation;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Calculator;
using System.Xml.Linq;
using DALMELIO.Models.Base;
using DALMELIO.Infrastructure.Attributes;
using DALMELIO.Infrastructure.Extensions;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Core;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.LogicalOperation
{
    public class NumericCompareParameter : OperationInputParameter
    {
        private const string SegCalculatorSettingLeft = "CalculatorSettingLeft";
        private const string SegCalculatorSettingRight = "CalculatorSettingRight";
        private const string SegCompareSymbol = "Symbol";
        public CalculatorSetting CalculatorSettingLeft { get; private set; }
        public CalculatorSetting CalculatorSettingRight { get; private set; }
        public RefParameterItem<double> RefCompareLeft { get; private set; }
        private IList<System.Type> _compatibleTypes = new List<System.Type> { typeof(double), typeof(int), typeof(long), typeof(short), typeof(int), typeof(long), typeof(decimal), };
        public ParameterItem<string> CompareSymbol { get; }
        public RefParameterItem<double> RefCompareRight { get; private set; }

        public NumericCompareParameter(AtomLogicalOperationToolSetting atomSetting, ILogicalOperationItem owner) : base(atomSetting, owner)
        {
            this.CalculatorSettingLeft = new CalculatorSetting(atomSetting.Atom);
            this.CalculatorSettingRight = new CalculatorSetting(atomSetting.Atom);
            this.RefCompareLeft = new RefParameterItem<double>(atomSetting) { PropertyName = "RefCompareLeft" };
            this.CompareSymbol = new ParameterItem<string>() {PropertyName= SegCompareSymbol };
            this.RefCompareRight = new RefParameterItem<double>(atomSetting) { PropertyName = "RefCompareRight" };

            // The insertion order left, symbol, right is the order OnDeserialize and
            // DeserializeForClone rely on when they read Parameter elements by index.
            this.Parameters.Add(RefCompareLeft);
            this.Parameters.Add(CompareSymbol);
            this.Parameters.Add(RefCompareRight);
        }

        /// <summary>
        /// Maps each of the six single-character comparison symbols to a name.
        /// </summary>
        public static readonly IDictionary<string, string> SymbolNamePairs = new Dictionary<string, string>
        {
            { "=", "EqualTo" },
            { "≠", "NotEqualTo" },
            { ">", "GreaterThan" },
            { "<", "LessThan" },
            { "≥", "GreaterThanOrEqualTo" },
            { "≤", "LessThanOrEqualTo" },
        };
        public override StringOperationResultEnum CheckParametersValid()
        {
            // Starts as ParameterInvalid and becomes OK only when both sides give a non-null
            // value; the right side is not read at all when the left one is null.
            StringOperationResultEnum result = StringOperationResultEnum.ParameterInvalid;
            object objLeft = this.GetParameterValue(this.RefCompareLeft);
            if (objLeft != null)
            {
                object objRight = this.GetParameterValue(this.RefCompareRight);
                if (objRight != null)
                    result = StringOperationResultEnum.OK;
            }

            return result;
        }
        public override IOperationParameter CloneParammeter()
        {
            var clone = new NumericCompareParameter(this.AtomSetting as AtomLogicalOperationToolSetting, this.Owner as ILogicalOperationItem);
            var ele = this.Serialize();
            clone.DeserializeForClone(ele);
            // The items made by the clone's constructor are dropped so that Parameters can be
            // refilled with the copies below, in the same left, symbol, right order.
            clone.Parameters.Clear();

            var copiedRefItem = this.AtomSetting.CloneRefItem(this.RefCompareLeft.RefItem);
            clone.RefCompareLeft = new RefParameterItem<double>(AtomSetting, copiedRefItem);
            clone.Parameters.Add(clone.RefCompareLeft);

            clone.CalculatorSettingLeft = this.CalculatorSettingLeft.Clone();
            // The symbol is copied by a serialize and deserialize round trip into the clone's
            // existing item, because CompareSymbol has no setter.
            clone.CompareSymbol.Deserialize(this.CompareSymbol.Serialize());
            clone.Parameters.Add(clone.CompareSymbol);

            var copiedRefRightItem = this.AtomSetting.CloneRefItem(this.RefCompareRight.RefItem);
            clone.RefCompareRight = new RefParameterItem<double>(this.AtomSetting, copiedRefRightItem);
            clone.Parameters.Add(clone.RefCompareRight);

            clone.CalculatorSettingRight = this.CalculatorSettingRight.Clone();
            return clone;
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // Unlike the symbol section, the calculator sections are required: a missing
            // CalculatorSettingLeft or CalculatorSettingRight element makes Element return null,
            // and FirstNode then throws NullReferenceException.
            this.CalculatorSettingLeft.Deserialize(ele.Element(SegCalculatorSettingLeft).FirstNode as XElement);
            // The symbol section is optional; when it is present it is read here, and the symbol
            // is read again from eles[1] below.
            if(ele.Element(SegCompareSymbol)!=null)
            {
                this.CompareSymbol.Deserialize(ele.Element(SegCompareSymbol).FirstNode as XElement);           
            }
            this.CalculatorSettingRight.Deserialize(ele.Element(SegCalculatorSettingRight).FirstNode as XElement);

            // Expects at least three Parameter elements, taken by position as left, symbol and
            // right.
            var eles = ele.Element(SegParameters).Elements("Parameter").ToList();
            this.RefCompareLeft.Deserialize(CheckNode(eles[0]));
            this.CompareSymbol.Deserialize(eles[1]);
            this.RefCompareRight.Deserialize(CheckNode(eles[2]));
        }

        /// <summary>
        /// Clone时由于没有setting的信息，所以全部都要全部读一遍这样才按顺序注入，并且避免setting模式包含dd和ref的问题
        /// </summary>
        /// <param name="ele"></param>
        private void DeserializeForClone(XElement ele)
        {
            // Calls base.OnDeserialize directly instead of this class's override, so the
            // calculator sections are not read here; CloneParammeter copies them with Clone
            // instead.
            base.OnDeserialize(ele);
            if (ele.Element(SegCompareSymbol) != null)
            {
                this.CompareSymbol.Deserialize(ele.Element(SegCompareSymbol).FirstNode as XElement);
            }
            var eles = ele.Element(SegParameters).Elements("Parameter").ToList();
            this.RefCompareLeft.Deserialize(CheckNode(eles[0]));
            this.CompareSymbol.Deserialize(eles[1]);
            this.RefCompareRight.Deserialize(CheckNode(eles[2]));
        }

        private XElement CheckNode(XElement element)
        {
            if (element != null)
            {
                // xx is the first child of the RefParameter element; if that element is absent,
                // Element returns null and the Elements call throws.
                var xx = element.Element("RefParameter").Elements().FirstOrDefault();
                if(xx != null)
                {
                    // When the stored Type resolves to anything other than double, the node is
                    // rewritten in place: it becomes non-reference and takes typeof(double) as its
                    // Type. This modifies the caller's XML, and a stored int type, for example,
                    // ends up read as a constant double.
                    if (ServiceManager.Instance.GetService<ITypeService>().GetType(xx.Attribute("Type").Value) != typeof(double))
                    {
                        xx.SetAttributeValue("IsReferenceMode", false);
                        xx.SetAttributeValue("Type", typeof(double));
                    }
                }                            
            }
            return element;
        }

        /// <summary>
        /// Each section wraps the child's own serialized element in a named wrapper, which is why
        /// OnDeserialize reads FirstNode of each wrapper.
        /// </summary>
        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            var eleLeft = new XElement(SegCalculatorSettingLeft);
            ele.Add(eleLeft);
            eleLeft.Add(this.CalculatorSettingLeft.Serialize());

            var eleCompare = new XElement(SegCompareSymbol);
            ele.Add(eleCompare);
            eleCompare.Add(this.CompareSymbol.Serialize());

            var eleRight = new XElement(SegCalculatorSettingRight);
            ele.Add(eleRight);
            eleRight.Add(this.CalculatorSettingRight.Serialize());
        }
    }
}
