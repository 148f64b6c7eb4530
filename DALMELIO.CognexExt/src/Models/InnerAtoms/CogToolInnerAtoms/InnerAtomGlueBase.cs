/*
 * Provides pass/fail and output handling for inner tools that each produce one numeric
 * measurement. A subclass passes its measurement to CalculateResult, which writes the raw value, a
 * nullable pass flag from GenerateResult and a text summary from GenerateOKNGString into the three
 * output items that SetDefaultOutputItems registers. The limits are read from the atom's Setting
 * when it is an InnerAtomGlueSettingBase, whose Min, Max, enable flags and absolute-value option
 * are stored as XML attributes. GetLastRunRecordGraphics walks a VisionPro record tree and gathers
 * its graphics for display.
 */
using DALMELIO.Core.Log;
using DALMELIO.Models.Base.Specific.Log;
using DALMELIO.Models.Base.Specific.Procedure;
using System;
using Cognex.VisionPro.Exceptions;
using DALMELIO.Core.Serialization;
using System.Xml.Linq;
using Cognex.VisionPro;
using DALMELIO.CognexExt.Models.InnerAtoms.Base;

namespace DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms
{
    /// <summary>
    /// 内嵌小工具基础类
    /// </summary>
    public abstract class InnerAtomGlueBase : InnerAtomBase
    {
        /// <summary>
        /// 结果节点
        /// </summary>
        public const string SegResult = "Result";
        /// <summary>
        /// 值节点
        /// </summary>
        public const string SegValue = "Value";
        /// <summary>
        /// OKNG结果节点
        /// </summary>
        public const string SegOKNGString = "OKNGString";
        /// <summary>
        /// 结果显示名称
        /// </summary>
        public const string SegResultDisplayName = "Result";
        /// <summary>
        /// 值显示名称
        /// </summary>
        public const string SegValueDisplayName = "Value";
        /// <summary>
        /// OKNG结果显示名称
        /// </summary>
        public const string SegOKNGStringDisplayName = "OKNG String";
        /// <summary>
        /// 设置默认数据输出字段
        /// </summary>
        protected override void SetDefaultOutputItems()
        {
            // The base items are registered first; the three names added here must match the names
            // CalculateResult writes to.
            base.SetDefaultOutputItems();
            // The result item is declared as bool? so that null can mean "no limit enabled", which
            // is distinct from a failed check.
            AddOutputItem(SegResult, true, typeof(bool?), SegResultDisplayName);
            AddOutputItem(SegValue, true, typeof(double), SegValueDisplayName);
            AddOutputItem(SegOKNGString, true, typeof(string), SegOKNGStringDisplayName);
        }

        /// <summary>
        /// 子类通过调用该方法输出值，建议把值结果赋值给InputName，如果是复合类型，可以自定义InputName输出
        /// </summary>
        /// <param name="value"></param>
        protected virtual void CalculateResult(object value)
        {
            // The value must be a boxed double, because unboxing any other type, even a boxed int,
            // throws InvalidCastException before any output is written.
            ChangeOutputValueByName(SegValue, (double)value);
            ChangeOutputValueByName(SegResult, GenerateResult(value));
            // GenerateOKNGString calls GenerateResult again, so the limit test runs twice for each
            // CalculateResult call.
            ChangeOutputValueByName(SegOKNGString, GenerateOKNGString(value));
        }

        /// <summary>
        /// 生成结果数值，当检测通过时返回true，反之false
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual bool? GenerateResult(object value)
        {
            bool? result = null;
            // When Setting is not a glue setting, no check is made and the result stays null.
            if (Setting is InnerAtomGlueSettingBase gluesetting)
            {
                // CanAbs is false in the base setting, so AsAbs takes effect only where a subclass
                // overrides CanAbs to true; with it on, -3.2 is tested as 3.2.
                var testValue = gluesetting.CanAbs && gluesetting.AsAbs ? Math.Abs((double)value) : (double)value;
                // The bounds are inclusive for passing. With Min -1 and Max 1 both enabled, 1.5
                // gives false and 1.0 gives true; with only Max enabled at 1, -50 gives true.
                if ((gluesetting.MinEnabled && testValue < gluesetting.Min) || (gluesetting.MaxEnabled && testValue > gluesetting.Max))
                    result = false;
                else if (gluesetting.MinEnabled || gluesetting.MaxEnabled)
                    result = true;
                else
                    result = null;
            }
            return result;
        }

        /// <summary>
        /// 生成OKNG值，返回OK Or NG
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected virtual string GenerateOKNGString(object value)
        {
            var result = GenerateResult(value);
            // "NULL" remains when neither limit is enabled or Setting is not a glue setting.
            string s = "NULL";
            if (result.HasValue)
                s = result.Value ? "OK" : "NG";
            // Math.Round uses its default to-even midpoint rule at three decimals, so 1.23456
            // inside the limits becomes "1.235, OK;".
            return string.Format("{0}, {1};", Math.Round((double)value, 3), s);
        }
        /// <summary>
        /// 获取最近运行的图形视图显示，供小工具处理图形显示
        /// </summary>
        /// <param name="record"></param>
        /// <param name="graphics"></param>
        protected void GetLastRunRecordGraphics(ICogRecord record, ref CogGraphicInteractiveCollection graphics)
        {
            // A null record adds nothing, which also ends the recursion at empty branches.
            if (record != null)
            {
                if (record.Content is CogGraphicCollection gCollection)
                {
                    // The caller's graphics collection must already exist, since items are added
                    // to it directly.
                    foreach (ICogGraphicInteractive gio in gCollection)
                    {
                        graphics.Add(gio);
                    }
                }
                if (record.Content is CogGraphicInteractiveCollection gioCollection)
                {
                    foreach (ICogGraphicInteractive gio in gioCollection)
                    {
                        graphics.Add(gio);
                    }
                }
                else
                {
                    if (record.Content is ICogGraphicInteractive gio)
                    {
                        graphics.Add(gio);
                    }
                }
                // The walk is depth-first: a record's own graphics are added before those of its
                // sub-records, all into the same collection.
                foreach (ICogRecord subRecord in record.SubRecords)
                {
                    GetLastRunRecordGraphics(subRecord, ref graphics);
                }
            }
        }

        
    }

    /// <summary>
    /// 内嵌小工具Glue类的输入配置类
    /// </summary>
    internal abstract class InnerAtomGlueSettingBase : InnerAtomInputSettingBase
    {
        /// <summary>
        /// These attribute names are shared by DoSerialize and DoDeserialize, so changing one stops
        /// previously saved values from being read back.
        /// </summary>
        private const string SegMin = "Min";
        private const string SegMax = "Max";
        private const string SegMinEnabled = "MinEnabled";
        private const string SegMaxEnabled = "MaxEnabled";
        private const string SegAsAbs = "AsAbs";
        /// <summary>
        /// 最小值限
        /// </summary>
        public double Min { get; set; } = -9999.999;
        /// <summary>
        /// 最大值限
        /// </summary>
        public double Max { get; set; } = 9999.999;
        /// <summary>
        /// 是否启用最小值限检测
        /// </summary>
        public bool MinEnabled { get; set; } = true;
        /// <summary>
        /// 是否启用最大值限检测
        /// </summary>
        public bool MaxEnabled { get; set; } = true;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="innerAtomBase"></param>
        public InnerAtomGlueSettingBase(InnerAtomBase innerAtomBase) : base(innerAtomBase)
        {
        }

        /// <summary>
        /// 是否按照绝对值检测
        /// </summary>
        public bool AsAbs { get; set; } = false;
        /// <summary>
        /// 绝对值配置是否显示
        /// </summary>
        public virtual bool CanAbs { get => false; }
        /// <summary>
        /// 序列化
        /// </summary>
        /// <returns></returns>
        protected override XElement DoSerialize()
        {
            // CanAbs is not written because its value comes from the concrete setting type, not
            // from stored data. With the defaults (both limits enabled at ±9999.999), any value
            // within that range passes.
            XElement node = new XElement("Setting");
            node.SetAttributeValue(SegMin, Min);
            node.SetAttributeValue(SegMax, Max);
            node.SetAttributeValue(SegMinEnabled, MinEnabled);
            node.SetAttributeValue(SegMaxEnabled, MaxEnabled);
            node.SetAttributeValue(SegAsAbs, AsAbs);
            return node;
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="ele"></param>
        protected override void DoDeserialize(XElement ele)
        {
            // Each property is read from the attribute written in DoSerialize, and its current
            // value is passed to the helper alongside the attribute name.
            Min = XmlHelper.GetAttributeValue<double>(ele, SegMin, Min);
            Max = XmlHelper.GetAttributeValue<double>(ele, SegMax, Max);
            MinEnabled = XmlHelper.GetAttributeValue<bool>(ele, SegMinEnabled, MinEnabled);
            MaxEnabled = XmlHelper.GetAttributeValue<bool>(ele, SegMaxEnabled, MaxEnabled);
            AsAbs = XmlHelper.GetAttributeValue<bool>(ele, SegAsAbs, AsAbs);
        }
    }
}
