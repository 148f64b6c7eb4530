/*
 * Describes one named calibration result whose value is stored as a string, with optional Min/Max
 * limits, a tool-data flag, a tag and a unit. It maps to and from an Item XML element whose fields
 * are all attributes. Result decides pass or fail from Value and the limits. Serialize and
 * Deserialize use the same attribute names, and the XML constructor simply runs Deserialize. A
 * PropertyChanged event, and a method that raises it, are exposed for observers.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DALMELIO.Core.HandEye;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye
{
    /// <summary>
    /// Min and Max start as NaN, which Result treats as "no limit set".
    /// </summary>
    public class CalibResultItem : ISerialize, ICalibResultItem
    {
        /// <summary>
        /// 标定结果集合项 - XML片段标签
        /// </summary>
        public const string SegItem = "Item";

        /// <summary>
        /// 属性 - XML片段标签
        /// </summary>
        private const string SegProperty = "Property";

        /// <summary>
        /// 值 - XML片段标签
        /// </summary>
        private const string SegValue = "Value";

        /// <summary>
        /// 下限 - XML片段标签
        /// </summary>
        private const string SegMin = "Min";

        /// <summary>
        /// 上限 - XML片段标签
        /// </summary>
        private const string SegMax = "Max";

        /// <summary>
        /// 需要限制 - XML片段标签
        /// </summary>
        private const string SegNeedLimit = "NeedLimit";

        /// <summary>
        /// 是否是工具坐标系数据 - XML片段标签
        /// </summary>
        private const string SegIsToolData = "IsToolData";

        /// <summary>
        /// 标记常量 - XML片段标签
        /// </summary>
        private const string SegTag = "Tag";

        /// <summary>
        /// 类型 - XML片段标签
        /// </summary>
        private const string SegType = "Type";

        /// <summary>
        /// 存在单位 - XML片段标签
        /// </summary>
        private const string SegHasUnit = "HasUnit";

        /// <summary>
        /// 单位 - XML片段标签
        /// </summary>
        private const string SegUnit = "Unit";

        /// <summary>
        /// 构造函数
        /// </summary>
        public CalibResultItem() { }
        /// <summary>
        /// Rebuilds an item in one step from an element produced by Serialize.
        /// </summary>
        public CalibResultItem(XElement xml) { this.Deserialize(xml); }

        /// <summary>
        /// 属性
        /// </summary>
        public string Property { get; set; } 

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 下限
        /// </summary>
        public double Min { get; set; } = double.NaN;

        /// <summary>
        /// 上限
        /// </summary>
        public double Max { get; set; } = double.NaN;

        /// <summary>
        /// 需要限制
        /// </summary>
        public bool NeedLimit { get; set; } = false;

        /// <summary>
        /// 结果
        /// </summary>
        public bool Result
        {
            get
            {
                // Any one of these conditions makes the item pass: limits switched off, or either
                // bound still NaN. For example, NeedLimit true with Min 0 and Max NaN passes every
                // Value.
                if (!NeedLimit || Double.IsNaN(Min) || Double.IsNaN(Max))
                {
                    return true;
                }
                try
                {
                    // Bounds are inclusive: with Min 0 and Max 1, Value "1" passes and "1.2"
                    // fails. double.Parse uses the current culture to read Value.
                    return double.Parse(Value) >= Min && double.Parse(Value) <= Max;
                }
                catch
                {
                    // A Value that cannot be parsed as a number, including null, counts as a pass
                    // rather than an error.
                    return true;
                }
            }
        }

        /// <summary>
        /// 是否是工具坐标系数据
        /// </summary>
        public bool IsToolData { get; set; } = false;

        /// <summary>
        /// 标记常量
        /// </summary>
        public CalibResultConstants Tag { get; set; } = CalibResultConstants.NoTag;

        /// <summary>
        /// 是否存在单位
        /// </summary>
        public bool HasUnit { get; set; } = false;

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; } = "mm";

        /// <summary>
        /// 序列化为XML
        /// </summary>
        /// <returns>序列化的XML</returns>
        public XElement Serialize()
        {
            var calibResult = new XElement(SegItem);
            calibResult.SetAttributeValue(SegProperty, this.Property);
            calibResult.SetAttributeValue(SegValue, this.Value);
            // An unset limit is written out as NaN.
            calibResult.SetAttributeValue(SegMin, this.Min);
            calibResult.SetAttributeValue(SegMax, this.Max);
            calibResult.SetAttributeValue(SegNeedLimit, this.NeedLimit);
            calibResult.SetAttributeValue(SegIsToolData, this.IsToolData);
            calibResult.SetAttributeValue(SegTag, this.Tag);
            calibResult.SetAttributeValue(SegType, this.Tag);
            calibResult.SetAttributeValue(SegHasUnit, this.HasUnit);
            calibResult.SetAttributeValue(SegUnit, this.Unit);

            return calibResult;
        }

        /// <summary>
        /// 从XML中反序列化
        /// </summary>
        /// <param name="xml">XML数据</param>
        public void Deserialize(XElement xml)
        {
            // Property, Value and Unit are read with no fallback argument, unlike the numeric and
            // flag fields below.
            this.Property = xml.GetAttributeValue<string>(SegProperty);
            this.Value = xml.GetAttributeValue<string>(SegValue);
            this.Min = xml.GetAttributeValue(SegMin, 0.0);
            this.Max = xml.GetAttributeValue(SegMax, 0.0);
            this.NeedLimit = xml.GetAttributeValue(SegNeedLimit, false);
            this.IsToolData = xml.GetAttributeValue(SegIsToolData, false);
            // Tag is read back as the enum from its Tag attribute, with the enum's default value
            // as the fallback.
            this.Tag = xml.GetAttributeValue(SegTag, default(CalibResultConstants));
            this.HasUnit = xml.GetAttributeValue(SegHasUnit, false);
            this.Unit = xml.GetAttributeValue<string>(SegUnit);
        }

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // Raises PropertyChanged with the given name; the ?. operator skips the call when
            // nobody is subscribed.
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        #endregion

    }
}
