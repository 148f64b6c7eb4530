/*
 * Models one measured-data item: four reference items (measured, standard, upper and lower
 * tolerance), plus the runtime values and judgement fields inherited from FAIData. The class moves
 * data among three forms. Serialize and Deserialize handle XML, CreateFromOutput and
 * ConvertToOutput handle plain FAIData records, and CloneFrom copies from another instance.
 * Reference items are always created or cloned through the InputSettingBase passed to the
 * constructor. Runtime values are copied by formatting them to text and parsing them back
 * according to their type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.ResultDataAnalysis
{
    /// <summary>
    /// 该类用于构建测量数据系统模型，
    /// </summary>
    public class ResultDataSystemBase : FAIData, ISerialize
    {
        /// <summary>
        /// The text forms of the judgement results, stored in JudgementResultStr.
        /// </summary>
        public const string OK_Str = "OK";
        public const string NG_Str = "NG";
        public const string Invalid_Str = "N/A";
        public const string SegCustomValue = "CustomValue";
        private const string SegRsultDataAnalyseItem = "RsultDataAnalyseItem";
        private const string SegName = "Name";
        private const string SegID = "ID";
        private const string SegIsNumber = "IsNumber";
        private const string SegEnabledForJudgement = "EnabledForJudgement";
        private const string SegMeasuredValue = "MeasuredValue";
        private const string SegStandardValue = "StandardValue";
        private const string SegUpperToleranceValue = "UpperToleranceValue";
        private const string SegDownToleranceValue = "DownToleranceValue";
        /// <summary>
        /// item值类型对应Enum
        /// 用于枚举测量值、公差值的数据类型，方便通过枚举来创建实例
        /// </summary>
        public static readonly List<Type> BaseTypes = new List<Type>
        {
            typeof(String),
            typeof(Boolean),
            typeof(Int32),
            typeof(Double),
            typeof(float),
            typeof(float),
            typeof(Int16),
            typeof(ValueType)
        };

        /// <summary>
        /// Each new instance gets a fresh GUID as its ID. It starts as numeric, judged, and not
        /// passed.
        /// </summary>
        public ResultDataSystemBase(string name, InputSettingBase setting)
        {
            Name = name;
            IsNumber = true;
            EnabledForJudgement = true;
            JudgementResult = false;
            _setting = setting;
            ID = Guid.NewGuid().ToString();
        }
        /// <summary>
        /// Creates, clones and validates every reference item this class uses.
        /// </summary>
        public InputSettingBase _setting { get; private set; }
        /// <summary>
        /// 实测值
        /// </summary>
        public RefItemBase MeasuredValue { get; set; }
        /// <summary>
        /// 基准值
        /// </summary>
        public RefItemBase StandardValue { get; set; }
        /// <summary>
        /// 上公差值
        /// </summary>
        public RefItemBase UpperToleranceValue { get; set; }
        /// <summary>
        /// 下公差值
        /// </summary>
        public RefItemBase DownToleranceValue { get; set; }
        /// <summary>
        /// Missing attributes give a null Name and ID and false flags. IsNumber is read before the
        /// child loop because it decides whether measured and standard values get their
        /// CustomValue. Child elements that are absent leave their property unchanged.
        /// </summary>
        public void Deserialize(XElement ele)
        {
            this.Name = (XmlHelper.GetAttributeValue<String>(ele, SegName, null)); 
            this.IsNumber = XmlHelper.GetAttributeValue<bool>(ele, SegIsNumber, false);
            this.EnabledForJudgement = XmlHelper.GetAttributeValue<bool>(ele, SegEnabledForJudgement, false);
            this.ID=(XmlHelper.GetAttributeValue<String>(ele, SegID, null));
            //测量值反序列化 
            foreach (var element in ele.Elements())
            {
                // Each value element wraps a RefItem child, which the setting turns into a
                // reference item. CustomValue defaults to 0.
                if (element.Name == SegMeasuredValue)
                {
                    if (IsNumber)
                    {
                        MeasuredValue = _setting.CreateRefItem(element.Element("RefItem"), null);
                        MeasuredValue.CustomValue = XmlHelper.GetAttributeValue<double>(element, SegCustomValue, 0);
                    }
                    else
                    {
                        MeasuredValue = _setting.CreateRefItem(element.Element("RefItem"), null);
                    }

                }
                if (element.Name == SegStandardValue)
                {
                    if (IsNumber)
                    {
                        StandardValue = _setting.CreateRefItem(element.Element("RefItem"), null);
                        StandardValue.CustomValue = XmlHelper.GetAttributeValue<double>(element, SegCustomValue, 0);
                    }
                    else
                    {
                        StandardValue = _setting.CreateRefItem(element.Element("RefItem"), null);
                    }
                }
                // Tolerance values always read their CustomValue, whatever IsNumber is.
                if (element.Name == SegUpperToleranceValue)
                {
                    UpperToleranceValue = _setting.CreateRefItem(element.Element("RefItem"), null);
                    UpperToleranceValue.CustomValue = XmlHelper.GetAttributeValue<double>(element, SegCustomValue, 0);
                }
                if (element.Name == SegDownToleranceValue)
                {
                    DownToleranceValue = _setting.CreateRefItem(element.Element("RefItem"), null);
                    DownToleranceValue.CustomValue = XmlHelper.GetAttributeValue<double>(element, SegCustomValue, 0);
                }
            }
        }

        /// <summary>
        /// 检查测量值、公差中的引用系统参数是否定义
        /// 如果所有引用未定义返回true，否则返回false，错误名称存在errorNames中
        /// </summary>
        /// <param name="errorNames"></param>
        /// <returns></returns>
        public virtual bool ValidateRefItem(out string errorNames)
        {
            // Every one of the four references is checked with no early exit, so all failures are
            // collected. For example, if only the standard and lower-tolerance values fail,
            // errorNames ends as "Standard Value error :(s), Down Tolerance Value error :(NULL), "
            // with a trailing separator.
            errorNames = "";
            bool MReff = _setting.ValidateRefItem(MeasuredValue);
            if (!MReff)
            {
                // An unresolved reference name is shown as "NULL".
                string name = _setting.GetReference(MeasuredValue);
                errorNames = errorNames + $"Measured Value error :({(name == null ? "NULL" : name)}), ";
            }
            bool StReff = _setting.ValidateRefItem(StandardValue);
            if (!StReff)
            {
                string name = _setting.GetReference(StandardValue);
                errorNames = errorNames + $"Standard Value error :({(name == null ? "NULL" : name)}), ";
            }
            bool UTolReff = _setting.ValidateRefItem(UpperToleranceValue);
            if (!UTolReff)
            {
                string name = _setting.GetReference(UpperToleranceValue);
                errorNames = errorNames + $"Upper Tolerance Value error :({(name == null ? "NULL" : name)}), ";
            }
            bool DTolReff = _setting.ValidateRefItem(DownToleranceValue);
            if (!DTolReff)
            {
                string name = _setting.GetReference(DownToleranceValue);
                errorNames = errorNames + $"Down Tolerance Value error :({(name == null ? "NULL" : name)}), ";
            }
            return MReff && StReff && UTolReff && DTolReff;
        }

        /// <summary>
        /// CustomValue is written for all four values even when IsNumber is false. Deserialize then
        /// reads it back only for the tolerances.
        /// </summary>
        public XElement Serialize()
        {
            XElement root = new XElement(SegRsultDataAnalyseItem);
            root.SetAttributeValue(SegName, this.Name);
            root.SetAttributeValue(SegIsNumber, this.IsNumber);
            root.SetAttributeValue(SegEnabledForJudgement, this.EnabledForJudgement);
            root.SetAttributeValue(SegID, this.ID);

            // All four reference items must be set before serializing, because each one is
            // serialized and its CustomValue is read.
            var _MeasuredValue = new XElement(SegMeasuredValue, MeasuredValue.Serialize());
            _MeasuredValue.SetAttributeValue(SegCustomValue, MeasuredValue.CustomValue);
            var _StandardValue = new XElement(SegStandardValue, StandardValue.Serialize());
            _StandardValue.SetAttributeValue(SegCustomValue, StandardValue.CustomValue);
            var _UpperToleranceValue = new XElement(SegUpperToleranceValue, UpperToleranceValue.Serialize());
            _UpperToleranceValue.SetAttributeValue(SegCustomValue, UpperToleranceValue.CustomValue);
            var _DownToleranceValue = new XElement(SegDownToleranceValue, DownToleranceValue.Serialize());
            _DownToleranceValue.SetAttributeValue(SegCustomValue, DownToleranceValue.CustomValue);
            root.Add(_MeasuredValue);
            root.Add(_StandardValue);
            root.Add(_UpperToleranceValue);
            root.Add(_DownToleranceValue);
            return root;
        }
        /// <summary>
        /// 提供设定结构克隆的一个虚方法，子类按照需要复写；
        /// 主要从外部复制值到当前实例
        /// </summary>
        public virtual void CloneFrom(ResultDataSystemBase from)
        {
            // The XML round trip copies the name, flags and references from the source. The ID
            // saved beforehand is then restored, so this instance keeps its own identity.
            var tempID = ID;
            Deserialize(from.Serialize());
            ID = tempID;
            // The references from the round trip are replaced by clones made through this
            // instance's setting.
            MeasuredValue = this._setting.CloneRefItem(from.MeasuredValue, true);
            StandardValue = this._setting.CloneRefItem(from.StandardValue, true);
            UpperToleranceValue = this._setting.CloneRefItem(from.UpperToleranceValue, true);
            DownToleranceValue = this._setting.CloneRefItem(from.DownToleranceValue, true);
            // The runtime values and judgement fields are assigned straight from the source, since
            // the XML form does not carry them.
            MeasuredValue_o = from.MeasuredValue_o;
            StandardValue_o = from.StandardValue_o;
            UpperToleranceValue_o = from.UpperToleranceValue_o;
            DownToleranceValue_o = from.DownToleranceValue_o;
            DiffrenceValue = from.DiffrenceValue;
            JudgementResult = from.JudgementResult;
            this.JudgementResultStr = from.JudgementResultStr;
            this.CaculatedValue = from.CaculatedValue; 
        }

        /// <summary>
        /// 从测量数据输出项目中复制值到当前实例
        /// </summary>
        /// <param name="output"></param>
        public virtual void CreateFromOutput(FAIData output)
        {
            // Each reference item is created for the runtime type of the matching output value, so
            // all four output values must be non-null.
            Name = output.Name;
            ID = output.ID;
            MeasuredValue = _setting.CreateRefItem(output.MeasuredValue_o.GetType(), null);
            StandardValue = _setting.CreateRefItem(output.StandardValue_o.GetType(), null);
            UpperToleranceValue = _setting.CreateRefItem(output.UpperToleranceValue_o.GetType(), null);
            DownToleranceValue = _setting.CreateRefItem(output.DownToleranceValue_o.GetType(), null);
            // Values are copied by formatting them to text and parsing them back. For example, a
            // Double 1.5 becomes "1.5" and then 1.5 again. Types other than string, bool, int and
            // double come back as null.
            MeasuredValue_o = CreateNewInstance(output.MeasuredValue_o.GetType(), output.MeasuredValue_o.ToString());
            StandardValue_o = CreateNewInstance(output.StandardValue_o.GetType(), output.StandardValue_o.ToString());
            UpperToleranceValue_o = CreateNewInstance(output.UpperToleranceValue_o.GetType(), output.UpperToleranceValue_o.ToString());
            DownToleranceValue_o = CreateNewInstance(output.DownToleranceValue_o.GetType(), output.DownToleranceValue_o.ToString());
            DiffrenceValue = output.DiffrenceValue;
            JudgementResult = output.JudgementResult;
            this.JudgementResultStr = output.JudgementResultStr;
            this.CaculatedValue
               = output.CaculatedValue;
            this.EnabledForJudgement
               = output.EnabledForJudgement;
            this.JudgementResult
               = output.JudgementResult;
            this.IsNumber
               = output.IsNumber;
        }

        /// <summary>
        /// 将当前实例值转换到测量数据输出项目中
        /// </summary>
        /// <returns></returns>
        public virtual FAIData ConvertToOutput()
        {
            // Builds a new FAIData from the current runtime values, copied through the same text
            // round trip. The four runtime values must be non-null.
            FAIData rsl = new FAIData();
            rsl.Name = Name;
            rsl.ID = ID;
            rsl.MeasuredValue_o = CreateNewInstance(MeasuredValue_o.GetType(), MeasuredValue_o.ToString());
            rsl.StandardValue_o = CreateNewInstance(StandardValue_o.GetType(), StandardValue_o.ToString());
            rsl.UpperToleranceValue_o = CreateNewInstance(UpperToleranceValue_o.GetType(), UpperToleranceValue_o.ToString());
            rsl.DownToleranceValue_o = CreateNewInstance(DownToleranceValue_o.GetType(), DownToleranceValue_o.ToString());
            rsl.DiffrenceValue = DiffrenceValue;
            rsl.JudgementResult = JudgementResult;
            rsl.JudgementResultStr = this.JudgementResultStr;
            rsl.CaculatedValue
               = this.CaculatedValue;
            rsl.EnabledForJudgement
               = this.EnabledForJudgement;
            rsl.JudgementResult
               = this.JudgementResult;
            rsl.IsNumber
               = this.IsNumber;
            return rsl;
        }

        /// <summary>
        /// 根据枚举值创建新实例，并用指定的字符串赋值
        /// </summary>
        /// <param name="t"></param>
        /// <param name="instanceStr"></param>
        /// <returns></returns> 
        private object CreateNewInstance(Type t, string instanceStr)
        {
            // Only the first four BaseTypes entries are handled. A string comes back as is. Text
            // that fails to parse gives that type's default: false, 0 or 0.0. For example, Int32
            // with "abc" returns 0.
            if (t == BaseTypes[0])
            {
                return instanceStr;
            }
            else if (t == BaseTypes[1])
            {
                if (bool.TryParse(instanceStr, out bool v))
                {
                    return v;
                }
                return false;
            }
            else if (t == BaseTypes[2])
            {
                if (Int32.TryParse(instanceStr, out Int32 v))
                {
                    return v;
                }
                return 0;
            }
            else if (t == BaseTypes[3])
            {
                if (Double.TryParse(instanceStr, out double v))
                {
                    return v;
                }
                return 0.0;
            }
            // Any other type, float included, returns null.
            return null;
        }
    }
}
