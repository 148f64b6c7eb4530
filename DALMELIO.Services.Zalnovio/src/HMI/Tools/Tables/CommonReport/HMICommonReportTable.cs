/*
 * Decides which FAIData rows a report table shows and stores that choice as XML.
 * HMISettingDataGridFilter holds one filter per column plus six sort flags. DataGridFilterExecute
 * passes each row's name, numbers and flags to StringFilter, NumberFilter and BoolFilter, which
 * test their enabled checks in a fixed order and return false at the first failure. Serialization
 * writes the sort flags as attributes and eight filters as named child elements, with their flags
 * and text constraints as attributes. Deserialization reads the same names back and fills defaults
 * for anything missing. HMICommonReportTable is the tool that creates its settings object and
 * default display cell on first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific.HMI;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis;
using DALMELIO.Models.Base.Specific;


namespace DALMELIO.Services.Zalnovio.HMI.Tools.Tables.CommonReport
{
    /// <summary>
    /// 设置数据过滤器
    /// </summary>
    public class HMISettingDataGridFilter
    {
        public StringFilter NameFilter { get; set; } = new StringFilter();

        public NumberFilter MeasureValueFilter { get; set; } = new NumberFilter();

        public NumberFilter StanderValueFilter { get; set; } = new NumberFilter();

        public NumberFilter UpFilter { get; set; } = new NumberFilter();

        public NumberFilter DownFilter { get; set; } = new NumberFilter();

        public NumberFilter DifferenceFilter { get; set; } = new NumberFilter();

        /// <summary>
        /// Receives Item.JudgementResultStr. The constraint "OK,NG" splits into OK and NG, so with
        /// Contains enabled a judgement containing either one passes. Items starts with the three
        /// constraint strings shown.
        /// </summary>
        public BoolFilter JudgementFilter { get; set; } = new BoolFilter()
        {
            BoolFilter_Equal_Constraint = "OK,NG",
            Items = new List<string>()
              {"OK,NG","OK","NG"}
        };

        /// <summary>
        /// Receives EnabledForJudgement.ToString(). The match uses string.Contains, which is
        /// case-sensitive, so the constraint parts must match that text's casing.
        /// </summary>
        public BoolFilter EnabledFilter { get; set; } = new BoolFilter()
        {
            BoolFilter_Equal_Constraint = "True,False",
            Items = new List<string>()
              {"True,False","True","False"}
        };

        public NumberFilter DiameterFilter { get; set; } = new NumberFilter();

        public NumberFilter ToleranceFilter { get; set; } = new NumberFilter();

        public NumberFilter PositionValueFilter { get; set; } = new NumberFilter();

        public BoolFilter XYREesultFilter { get; set; } = new BoolFilter()
        {
            BoolFilter_Equal_Constraint = "OK,NG",
            Items = new List<string>()
                  {"OK,NG","OK","NG"}
        };


        /// <summary>
        /// Returns true when the row should be shown. Rows that are not numbers, or that lack any
        /// of the measured, standard, upper or lower value, always pass, so no filter can hide
        /// them.
        /// </summary>
        public virtual bool DataGridFilterExecute(FAIData Item)
        {
            //非数值不过滤
            if (Item.IsNumber)
            {
                //没有数据时
                if (Item.MeasuredValue_o == null || Item.StandardValue_o == null || Item.UpperToleranceValue_o == null
                    || Item.DownToleranceValue_o == null)
                {
                    return true;
                }
                else
                {
                    // Filters run left to right and stop at the first false. Name and the
                    // Judgement and Enabled flags are only tested on rows with all four numbers
                    // present.
                    return NameFilter.Execute(Item.Name) && MeasureValueFilter.Execute(Convert.ToDouble(Item.MeasuredValue_o))
                        && StanderValueFilter.Execute(Convert.ToDouble(Item.StandardValue_o)) && UpFilter.Execute(Convert.ToDouble(Item.UpperToleranceValue_o))
                        && DownFilter.Execute(Convert.ToDouble(Item.DownToleranceValue_o)) && DifferenceFilter.Execute(Convert.ToDouble(Item.DiffrenceValue))
                        && JudgementFilter.Execute(Item.JudgementResultStr) && EnabledFilter.Execute(Item.EnabledForJudgement.ToString());
                }

            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// 序列化
        /// </summary>
        public virtual XElement DoSerialize(string name)
        {
            // Sort flags become attributes on the root, and filters become child elements named
            // after their properties. DoDeSerialize looks up these same names, so renaming one
            // side breaks loading.
            var ele = new XElement(name);

            // The six sort flags are independent booleans. Nothing here stops the ascending and
            // descending flags for the same column from both being true.
            ele.SetAttributeValue("OrderByName_Ascending", OrderByName_Ascending);
            ele.SetAttributeValue("OrderByName_Descending", OrderByName_Descending);
            ele.SetAttributeValue("OrderByMeasureValue_Ascending", OrderByMeasureValue_Ascending);
            ele.SetAttributeValue("OrderByMeasureValue_Descending", OrderByMeasureValue_Descending);
            ele.SetAttributeValue("OrderByDifference_Ascending", OrderByDifference_Ascending);
            ele.SetAttributeValue("OrderByDifference_Descending", OrderByDifference_Descending);

            // Only these eight filters are written, and each child element name matches its
            // property name.
            ele.Add(NameFilter.DoSerialize("NameFilter"));
            ele.Add(MeasureValueFilter.DoSerialize("MeasureValueFilter"));
            ele.Add(StanderValueFilter.DoSerialize("StanderValueFilter"));
            ele.Add(UpFilter.DoSerialize("UpFilter"));
            ele.Add(DownFilter.DoSerialize("DownFilter"));
            ele.Add(DifferenceFilter.DoSerialize("DifferenceFilter"));
            ele.Add(JudgementFilter.DoSerialize("JudgementFilter"));
            ele.Add(EnabledFilter.DoSerialize("EnabledFilter"));

            return ele;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public virtual void DoDeSerialize(XElement node)
        {
            // A null node leaves every sort flag and filter at its current value.
            if (node != null)
            {
                // A missing attribute loads as false, so an element with no sort attributes clears
                // all sorting.
                OrderByName_Ascending = XmlHelper.GetAttributeValue<bool>(node, "OrderByName_Ascending", false);
                OrderByName_Descending = XmlHelper.GetAttributeValue<bool>(node, "OrderByName_Descending", false);
                OrderByMeasureValue_Ascending = XmlHelper.GetAttributeValue<bool>(node, "OrderByMeasureValue_Ascending", false);
                OrderByMeasureValue_Descending = XmlHelper.GetAttributeValue<bool>(node, "OrderByMeasureValue_Descending", false);
                OrderByDifference_Ascending = XmlHelper.GetAttributeValue<bool>(node, "OrderByDifference_Ascending", false);
                OrderByDifference_Descending = XmlHelper.GetAttributeValue<bool>(node, "OrderByDifference_Descending", false);

                // A missing child element leaves that filter unchanged, because each filter
                // ignores a null element.
                NameFilter.DoDeSerialize(node.Element("NameFilter"));
                MeasureValueFilter.DoDeSerialize(node.Element("MeasureValueFilter"));
                StanderValueFilter.DoDeSerialize(node.Element("StanderValueFilter"));
                UpFilter.DoDeSerialize(node.Element("UpFilter"));
                DownFilter.DoDeSerialize(node.Element("DownFilter"));
                DifferenceFilter.DoDeSerialize(node.Element("DifferenceFilter"));
                JudgementFilter.DoDeSerialize(node.Element("JudgementFilter"));
                EnabledFilter.DoDeSerialize(node.Element("EnabledFilter"));

            }
        }

        /// <summary>
        /// Sort state is only saved and loaded here. DataGridFilterExecute does not read these
        /// flags.
        /// </summary>
        public bool OrderByName_Ascending { get; set; }
        public bool OrderByName_Descending { get; set; }
        public bool OrderByMeasureValue_Ascending { get; set; }
        public bool OrderByMeasureValue_Descending { get; set; }
        public bool OrderByDifference_Ascending { get; set; }
        public bool OrderByDifference_Descending { get; set; }
    }

    /// <summary>
    /// 字符串过滤器
    /// </summary>
    public class StringFilter
    {
        /// <summary>
        /// Each enabled check must pass and disabled checks are skipped, so with all four flags off
        /// every value passes.
        /// </summary>
        public bool StringFilter_Contains_Enabled { get; set; }
        public bool StringFilter_Equal_Enabled { get; set; }
        public bool StringFilter_NotContains_Enabled { get; set; }
        public bool StringFilter_RegularExpression_Enabled { get; set; }

        /// <summary>
        /// The Contains and NotContains constraints are comma-separated lists. An empty constraint
        /// splits into one empty part.
        /// </summary>
        public string StringFilter_Contains_Constraint { get; set; } = "";
        public string StringFilter_Equal_Constraint { get; set; } = "";
        public string StringFilter_NotContains_Constraint { get; set; } = "";
        public string StringFilter_RegularExpression_Constraint { get; set; } = "";
        public bool ColunmVisible { get; set; } = true;

        /// <summary>
        /// 处理
        /// </summary>
        public bool Execute(string value)
        {
            // Checks run in the order Contains, Equal, NotContains, regular expression.
            var result = true;
            //包含
            if (StringFilter_Contains_Enabled)
            {
                var res = false;
                //包含的多个之间用逗号隔开
                foreach (var item in StringFilter_Contains_Constraint.Split(','))
                {
                    // One contained part is enough. For example, the constraint "Hole,Slot" with
                    // the value "Hole3" passes on the first part. An empty part is contained in
                    // every string, so "A," passes any value.
                    if (value.Contains(item))
                    {
                        res = true;
                        break;
                    }
                }
                result &= res;
            }
            // Early returns stop later checks, including a regular expression that may throw, once
            // the value is already rejected.
            if (!result)
                return result;
            //Equal
            if (StringFilter_Equal_Enabled)
            {
                // The value passes only when it equals the Equal constraint, so an enabled
                // Equal check shows exact matches only.
                result &= StringFilter_Equal_Constraint.Equals(value);
            }
            if (!result)
                return result;
            //不包含案例
            if (StringFilter_NotContains_Enabled)
            {
                var res = false;
                //包含的多个之间用逗号隔开
                foreach (var item in StringFilter_NotContains_Constraint.Split(','))
                {
                    if (!value.Contains(item))
                    {
                        res = true;
                        break;
                    }
                }
                result &= res;
            }
            if (!result)
                return result;
            //正则表达式
            if (StringFilter_RegularExpression_Enabled)
            {
                // The pattern is taken as is; an invalid pattern makes Regex.IsMatch throw.
                result &= Regex.IsMatch(value, StringFilter_RegularExpression_Constraint);
            }

            return result;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        public XElement DoSerialize(string Name)
        {
            // All nine values are written, empty constraints included, under the same attribute
            // names that DoDeSerialize reads.
            var element = new XElement(Name);
            element.SetAttributeValue("StringFilter_Contains_Enabled", StringFilter_Contains_Enabled);
            element.SetAttributeValue("StringFilter_Equal_Enabled", StringFilter_Equal_Enabled);
            element.SetAttributeValue("StringFilter_NotContains_Enabled", StringFilter_NotContains_Enabled);
            element.SetAttributeValue("StringFilter_RegularExpression_Enabled", StringFilter_RegularExpression_Enabled);
            element.SetAttributeValue("StringFilter_Contains_Constraint", StringFilter_Contains_Constraint);
            element.SetAttributeValue("StringFilter_Equal_Constraint", StringFilter_Equal_Constraint);
            element.SetAttributeValue("StringFilter_NotContains_Constraint", StringFilter_NotContains_Constraint);
            element.SetAttributeValue("StringFilter_RegularExpression_Constraint", StringFilter_RegularExpression_Constraint);
            // ColunmVisible is saved with the filter, but Execute never reads it.
            element.SetAttributeValue("ColunmVisible", ColunmVisible);
            return element;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public void DoDeSerialize(XElement element)
        {
            if (element != null)
            {
                // Missing flags load as false and missing constraints load as empty, so a bare
                // element gives a filter that passes every value.
                StringFilter_Contains_Enabled = XmlHelper.GetAttributeValue<bool>(element, "StringFilter_Contains_Enabled", false);
                StringFilter_Equal_Enabled = XmlHelper.GetAttributeValue<bool>(element, "StringFilter_Equal_Enabled", false);
                StringFilter_NotContains_Enabled = XmlHelper.GetAttributeValue<bool>(element, "StringFilter_NotContains_Enabled", false);
                StringFilter_RegularExpression_Enabled = XmlHelper.GetAttributeValue<bool>(element, "StringFilter_RegularExpression_Enabled", false);
                StringFilter_Contains_Constraint = XmlHelper.GetAttributeValue<string>(element, "StringFilter_Contains_Constraint", "");
                StringFilter_Equal_Constraint = XmlHelper.GetAttributeValue<string>(element, "StringFilter_Equal_Constraint", "");
                StringFilter_NotContains_Constraint = XmlHelper.GetAttributeValue<string>(element, "StringFilter_NotContains_Constraint", "");
                StringFilter_RegularExpression_Constraint = XmlHelper.GetAttributeValue<string>(element, "StringFilter_RegularExpression_Constraint", "");
                // A missing ColunmVisible loads true, matching the initializer.
                ColunmVisible = XmlHelper.GetAttributeValue<bool>(element, "ColunmVisible", true);
            }
        }
    }

    /// <summary>
    /// 数字过滤器 大于小于等于
    /// </summary>
    public class NumberFilter
    {
        public bool NumberFilter_Equal_Enabled { get; set; }
        public bool NumberFilter_GreaterThan_Enabled { get; set; }
        public bool NumberFilter_LessThan_Enabled { get; set; }
        public bool NumberFilter_RegularExpression_Enabled { get; set; }


        /// <summary>
        /// Constraints are kept as text and parsed with double.TryParse on every Execute call,
        /// using the current culture. So "0.5" may fail to parse where the decimal separator is a
        /// comma, and that check is then skipped.
        /// </summary>
        public string NumberFilter_Equal_Constraint { get; set; } = "0.0";
        public string NumberFilter_GreaterThan_Constraint { get; set; } = "0.0";
        public string NumberFilter_LessThan_Constraint { get; set; } = "0.0";
        public string NumberFilter_RegularExpression_Constraint { get; set; } = "";
        public bool ColunmVisible { get; set; } = true;

        /// <summary>
        /// A constraint that does not parse as a double makes that check skip instead of failing.
        /// Greater and Less are inclusive: with 1.0 and 2.0, both ends pass.
        /// </summary>
        public bool Execute(double value)
        {
            // Checks run in the order Equal, GreaterThan, LessThan, regular expression, and stop
            // at the first failure. Example: with GreaterThan "1.0" and LessThan "2.0", the value
            // 2.5 passes the first bound and fails at LessThan.
            var result = true;
            //Equal
            if (NumberFilter_Equal_Enabled && double.TryParse(NumberFilter_Equal_Constraint, out double res))
            {
                // Exact double equality, so 0.1+0.2 does not match 0.3.
                result &= res==value;
            }
            if (!result)
                return result;
            //NumberFilter_GreaterThan_Enabled
            if (NumberFilter_GreaterThan_Enabled && double.TryParse(NumberFilter_GreaterThan_Constraint, out res))
            {
                // Example: the constraint "1.5" passes the value 1.5 and rejects 1.49.
                result &= value>=res;
            }
            if (!result)
                return result;
            //NumberFilter_LessThan_Enabled
            if (NumberFilter_LessThan_Enabled && double.TryParse(NumberFilter_LessThan_Constraint, out res))
            {
                // LessThan is inclusive as well. The constraint "2.0" passes 2.0 and rejects 2.01.
                result &= value <= res;
            }
            if (!result)
                return result;
            //正则表达式
            if (NumberFilter_RegularExpression_Enabled)
            {
                // The regex runs on the default ToString of the double, which follows the current
                // culture's decimal separator.
                result &= Regex.IsMatch(value.ToString(), NumberFilter_RegularExpression_Constraint);
            }
            // Reached with true only when every enabled check that has a parsable constraint has
            // passed.
            return result;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        public XElement DoSerialize(string Name)
        {
            var element = new XElement(Name);
            element.SetAttributeValue("NumberFilter_Equal_Enabled", NumberFilter_Equal_Enabled);
            element.SetAttributeValue("NumberFilter_GreaterThan_Enabled", NumberFilter_GreaterThan_Enabled);
            element.SetAttributeValue("NumberFilter_LessThan_Enabled", NumberFilter_LessThan_Enabled);
            element.SetAttributeValue("NumberFilter_RegularExpression_Enabled", NumberFilter_RegularExpression_Enabled);
            // Constraints are written as raw text, so a constraint that does not parse round-trips
            // unchanged and stays skipped.
            element.SetAttributeValue("NumberFilter_Equal_Constraint", NumberFilter_Equal_Constraint);
            element.SetAttributeValue("NumberFilter_GreaterThan_Constraint", NumberFilter_GreaterThan_Constraint);
            element.SetAttributeValue("NumberFilter_LessThan_Constraint", NumberFilter_LessThan_Constraint);
            element.SetAttributeValue("NumberFilter_RegularExpression_Constraint", NumberFilter_RegularExpression_Constraint);
            element.SetAttributeValue("ColunmVisible", ColunmVisible);
            return element;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public void DoDeSerialize(XElement element)
        {
            if (element != null)
            {
                // Missing flags load as false, so a filter saved without flags passes every value.
                NumberFilter_Equal_Enabled = XmlHelper.GetAttributeValue<bool>(element, "NumberFilter_Equal_Enabled", false);
                NumberFilter_GreaterThan_Enabled = XmlHelper.GetAttributeValue<bool>(element, "NumberFilter_GreaterThan_Enabled", false);
                NumberFilter_LessThan_Enabled = XmlHelper.GetAttributeValue<bool>(element, "NumberFilter_LessThan_Enabled", false);
                NumberFilter_RegularExpression_Enabled = XmlHelper.GetAttributeValue<bool>(element, "NumberFilter_RegularExpression_Enabled", false);
                // Missing constraints load as an empty string, not "0.0"; an empty string fails
                // TryParse, so that check is skipped.
                NumberFilter_Equal_Constraint = XmlHelper.GetAttributeValue<string>(element, "NumberFilter_Equal_Constraint", "");
                NumberFilter_GreaterThan_Constraint = XmlHelper.GetAttributeValue<string>(element, "NumberFilter_GreaterThan_Constraint", "");
                NumberFilter_LessThan_Constraint = XmlHelper.GetAttributeValue<string>(element, "NumberFilter_LessThan_Constraint", "");
                NumberFilter_RegularExpression_Constraint = XmlHelper.GetAttributeValue<string>(element, "NumberFilter_RegularExpression_Constraint", "");
                // A missing ColunmVisible loads as true, matching the initializer.
                ColunmVisible = XmlHelper.GetAttributeValue<bool>(element, "ColunmVisible", true);
            }
        }
    }

    /// <summary>
    /// 布尔过滤器
    /// </summary>
    public class BoolFilter
    {
        /// <summary>
        /// Not serialized: only the Contains flag, the constraint and visibility are saved and
        /// loaded.
        /// </summary>
        public List<string> Items { get; set; }
        /// <summary>
        /// The constraint is applied only while this flag is on. It starts false, so a new filter
        /// passes everything regardless of the constraint.
        /// </summary>
        public bool BoolFilter_Contains_Enabled { get; set; }
        public string BoolFilter_Equal_Constraint { get; set; } = "True,False";
        public bool ColunmVisible { get; set; } = true;

        public bool Execute(string value)
        {
            // Example: the constraint "OK,NG" with the value "NG" passes on the second part, while
            // the constraint "OK" with "NG" fails. The comparison is ordinal and case-sensitive.
            var result = true;
            //包含
            if (BoolFilter_Contains_Enabled)
            {
                var res = false;
                //包含的多个之间用逗号隔开
                foreach (var item in BoolFilter_Equal_Constraint.Split(','))
                {
                    if (value.Contains(item))
                    {
                        res = true;
                        break;
                    }
                }
                result &= res;
            }
            return result;
        }

        /// <summary>
        /// 序列化
        /// </summary>
        public XElement DoSerialize(string Name)
        {
            // Items is not written, so a loaded filter keeps whatever Items list its owner
            // created.
            var element = new XElement(Name);
            element.SetAttributeValue("BoolFilter_Contains_Enabled", BoolFilter_Contains_Enabled);
            element.SetAttributeValue("BoolFilter_Equal_Constraint", BoolFilter_Equal_Constraint);
            element.SetAttributeValue("ColunmVisible", ColunmVisible);
            return element;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public void DoDeSerialize(XElement element)
        {
            if (element != null)
            {
                // A missing flag loads as false, which turns the filter off whatever the
                // constraint.
                BoolFilter_Contains_Enabled = XmlHelper.GetAttributeValue<bool>(element, "BoolFilter_Contains_Enabled", false);
                // A missing constraint loads empty; its single empty part matches every value, so
                // the filter passes all rows.
                BoolFilter_Equal_Constraint = XmlHelper.GetAttributeValue<string>(element, "BoolFilter_Equal_Constraint", "");
                ColunmVisible = XmlHelper.GetAttributeValue<bool>(element, "ColunmVisible", true);
            }
        }
    }
    /// <summary>
    /// 常规表格
    /// </summary>
    public class HMICommonReportTable : HMIToolBase
    {
        /// <summary>
        /// Filled on the first read of DisplayCell and reused afterwards.
        /// </summary>
        private IDisplayCell _displayCell;

        /// <summary>
        /// Filled on the first read of InputSetting, so there is one settings object per table
        /// tool.
        /// </summary>
        private IHMIInputSetting _inputSetting;

        /// <summary>
        /// Created on first read and reused afterwards, so callers share one settings object.
        /// </summary>
        public override IHMIInputSetting InputSetting
        {
            get
            {
                if (_inputSetting == null)
                    _inputSetting = new HMICommonReportTableSetting();
                return _inputSetting;
            }
        }

        /// <summary>
        /// Default cell built once on first read: 650 by 350, dark background, left-aligned.
        /// </summary>
        public override IDisplayCell DisplayCell
        {
            get
            {
                if (_displayCell == null)
                {
                    var cell = new HMIDisplayCell();
                    // Unlike the tab control's cell, no border brush is set here.
                    cell.Width.Value = 650;
                    cell.Height.Value = 350;
                    cell.Background.Value = "#343434";
                    cell.BorderThickness.Value = 1;
                    cell.CornerRadius.Value = 4;
                    cell.HorizontalAlignment.Value = Models.Base.Specific.Enums.VPHorizontalAlignment.Left;
                    // Cached only after every value is set, so later reads return the fully
                    // configured cell.
                    _displayCell = cell;
                }

                return _displayCell;
            }
        }
    }
}
