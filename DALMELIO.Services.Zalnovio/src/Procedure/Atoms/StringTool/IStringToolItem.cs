/*
 * Defines the parameter objects held by string-tool operations and stored as XML "Parameter"
 * elements with a Sequence attribute. ParameterItem<T> keeps its value in the PropertyData base,
 * writes Sequence, PropertyName and Value, and lets subclasses add child elements through the
 * OnSerialize and OnDeserialize hooks. RefParameterItem<T> routes its value through a reference
 * item that an IInputSetting creates, stored under a RefParameter child. ConvertableParameterItem
 * also keeps a type-conversion format context under FormatContextSetting, rebuilt by name through
 * the type converter service on load.
 */
using System.Linq;
using DALMELIO.Core;
using DALMELIO.Core.Serialization;
using DALMELIO.Models.Base;
using DALMELIO.Models.Base.DataFormatConversion;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Models.Base.Specific.Procedure;
using static DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool.StringCombineParameter;

namespace DALMELIO.Services.Zalnovio.Procedure.Atoms.StringTool
{
    #region IParameterItem stringtool中的参数基类
    /// <summary>
    /// Sequence fixes the order of parameters within an operation; the combine operation, for
    /// example, joins its parameters in ascending Sequence.
    /// </summary>
    public interface IParameterItem : IPropertyData, ISerialize
    {
        /// <summary>
        /// 序号
        /// </summary>
        int Sequence { get; set; }
    }

    /// <summary>
    /// Typed form of IParameterItem.
    /// </summary>
    public interface IParameterItem<T> : IPropertyData<T>, IParameterItem
    {
        T Value { get; }
    }
    #endregion

    /// <summary>
    /// 方法参数
    /// </summary>
    public class ParameterItem : PropertyData, IParameterItem
    {
        /// <summary>
        /// xml列表节点 "Parameter"
        /// </summary>
        public const string SegParameterItem = "Parameter";

        /// <summary>
        /// 索引
        /// </summary>
        [AtomRespoty(IgnoreProperty = true)]
        public int Sequence { get; set; }

        /// <summary>
        /// Reads only Sequence, which falls back to 0 when the attribute is missing.
        /// </summary>
        public void Deserialize(System.Xml.Linq.XElement ele)
        {
            this.Sequence = ele.GetAttributeValue("Sequence", 0);
        }

        public System.Xml.Linq.XElement Serialize()
        {
            var ele = new System.Xml.Linq.XElement(SegParameterItem);
            ele.SetAttributeValue("Sequence", Sequence);

            return ele;
        }

        protected virtual void OnSerialize(System.Xml.Linq.XElement ele)
        {

        }

        protected virtual void OnDeserialize(System.Xml.Linq.XElement ele)
        {

        }
    }

    /// <summary>
    /// 方法参数
    /// </summary>
    public class ParameterItem<T> : PropertyData<T>, IParameterItem<T>
    {
        /// <summary>
        /// 序号
        /// </summary>
        [AtomRespoty(IgnoreProperty = true)]
        public int Sequence { get; set; }

        /// <summary>
        /// Casts the untyped base value to T for callers that go through the interface.
        /// </summary>
        T IParameterItem<T>.Value => (T)base.Value;


        public void Deserialize(System.Xml.Linq.XElement ele)
        {
            this.Sequence = ele.GetAttributeValue("Sequence", 0);

            // Strings are read with an empty-string default, so a missing Value attribute loads as
            // "" instead of null; the round trip through object is needed because T is not known
            // to be string at compile time.
            if (typeof(T) == typeof(string))
            {
                var value = ele.GetAttributeValue<string>("Value", string.Empty);

                base.Value = (T)(object)value;
            }
            else
            {
                // Other types are converted by GetAttributeValue<T>, which gives default(T) when
                // the attribute is absent.
                base.Value = ele.GetAttributeValue<T>("Value", default(T));
            }

            // Keeps the current PropertyName when the element has none, so names set in
            // constructors survive loading older XML.
            this.PropertyName = ele.GetAttributeValue("PropertyName", this.PropertyName);

            // The hook runs after the base fields are loaded, so subclasses can rely on them.
            OnDeserialize(ele);
        }

        public System.Xml.Linq.XElement Serialize()
        {
            var ele = new System.Xml.Linq.XElement("Parameter");
            ele.SetAttributeValue("Sequence", this.Sequence);
            ele.SetAttributeValue("PropertyName", this.PropertyName);
            // A null value writes no attribute, so after reloading it comes back as "" for strings
            // and default(T) for other types.
            if (base.Value != null)
            {
                ele.SetAttributeValue("Value", base.Value);
            }

            OnSerialize(ele);

            return ele;
        }

        protected virtual void OnSerialize(System.Xml.Linq.XElement ele)
        {

        }

        protected virtual void OnDeserialize(System.Xml.Linq.XElement ele)
        {

        }
    }

    /// <summary>
    /// Parameter whose value lives in a reference item instead of only in the base PropertyData
    /// value.
    /// </summary>
    public class RefParameterItem<T> : ParameterItem<T>, IRefParameterItem
    {
        public const string SegRefParameter = "RefParameter";

        public IInputSetting InputSetting
        {
            get
            {
                return this._inputSetting;
            }
        }

        /// <summary>
        /// 输出引用
        /// </summary>
        public new T Value
        {
            // The referenced item's CustomValue is the source of truth for reads.
            get
            {
                return this.RefItem.CustomValue;
            }
            // Writing both keeps base.Value in step, so Serialize's Value attribute matches the
            // referenced value.
            set
            {
                RefItem.CustomValue = value;
                base.Value = value;
            }
        }

        /// <summary>
        /// Stored untyped; the typed RefItem property uses an as-cast, so it returns null if the
        /// stored item is not a RefItem&lt;T&gt;.
        /// </summary>
        private RefItemBase _refItem;
        public RefItem<T> RefItem
        {
            get { return this._refItem as RefItem<T>; }
            set { this._refItem = value; }
        }

        private IInputSetting _inputSetting;

        RefItemBase IRefParameterItem.RefItem
        {
            get
            {
                return _refItem;
            }
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException when a non-null refItem is not a
        /// RefItem&lt;T&gt;.
        /// </summary>
        public RefParameterItem(IInputSetting inputSetting, RefItemBase refItem)
        {
            this._inputSetting = inputSetting;
            this.RefItem = (RefItem<T>)refItem;
            base.PropertyName = SegRefParameter;
        }

        /// <summary>
        /// Builds a fresh reference item for type T through the input setting.
        /// </summary>
        public RefParameterItem(IInputSetting inputSetting)
        {
            this._inputSetting = inputSetting;
            this._refItem = this._inputSetting.CreateRefItem(typeof(T));
            base.PropertyName = SegRefParameter;
        }

        /// <summary>
        /// Writes the reference item as the only child of a RefParameter element; RefItem must be
        /// non-null here.
        /// </summary>
        protected override void OnSerialize(System.Xml.Linq.XElement ele)
        {
            base.OnSerialize(ele);

            var eleRef = new System.Xml.Linq.XElement(SegRefParameter);
            ele.Add(eleRef);

            eleRef.Add(((ISerialize)this.RefItem).Serialize());
        }

        /// <summary>
        /// Replaces the current reference item with one rebuilt from the first child of
        /// RefParameter, so the element must contain a RefParameter child.
        /// </summary>
        protected override void OnDeserialize(System.Xml.Linq.XElement ele)
        {
            base.OnDeserialize(ele);

            var eleRef = ele.Element(SegRefParameter).Elements().FirstOrDefault();

            this._refItem = this._inputSetting.CreateRefItem(eleRef);
        }
    }

    public class StringParameter : ParameterItem<string>
    {
    }

    public class ConstStringParameter : StringParameter, IConstStringParameter
    {
        public ConstStringParameter() : base()
        {
            this.PropertyName = "ConstStringParameter";
        }

        /// <summary>
        /// Copies Value, PropertyName and Sequence into a new instance; the string value is shared
        /// because strings are immutable.
        /// </summary>
        public ConstStringParameter Clone()
        {
            ConstStringParameter parm = new ConstStringParameter()
            {
                Value = Value,
                PropertyName = PropertyName,
                Sequence = this.Sequence,
            };
            return parm;
        }
    }


    public class ConvertableParameterSetting
    {

        /// <summary>
        /// 格式转换上下文
        /// </summary>
        public ITypeConversionFormatContext FormatContext { get; set; }

    }


    /// <summary>
    /// String-typed reference parameter whose value can be reformatted through an optional format
    /// context.
    /// </summary>
    public class ConvertableParameterItem : RefParameterItem<string>, IConvertableParameterItem
    {
        public const string SegSetting = "FormatContextSetting";

        public ConvertableParameterItem(IInputSetting inputSetting) : base(inputSetting)
        {
            this.PropertyName = "ConvertableParameter";
            this.Setting = new ConvertableParameterSetting();
        }

        public ConvertableParameterItem(IInputSetting inputSetting, RefItemBase refItem) : base(inputSetting, refItem)
        {
            this.PropertyName = "ConvertableParameter";
            this.Setting = new ConvertableParameterSetting();
        }

        /// <summary>
        /// 设置
        /// </summary>
        public ConvertableParameterSetting Setting { get; set; }

        /// <summary>
        /// The reference item is cloned through the input setting and CustomValue copied
        /// explicitly; the nested Setting initializer fills the Setting object the constructor
        /// already made, and a null format context stays null in the copy.
        /// </summary>
        public new IConvertableParameterItem Clone()
        {
            var refItem = this.InputSetting.CloneRefItem(this.RefItem, true);
            {
                refItem.CustomValue = this.RefItem.CustomValue;
            }

            var parm = new ConvertableParameterItem(this.InputSetting, refItem)
            {
                Sequence = this.Sequence,
                Setting =
                {
                    FormatContext = this.Setting.FormatContext?.Clone(),
                },
            };

            return parm;
        }

        /// <summary>
        /// The FormatContextSetting element is always written, even when empty, because loading
        /// expects to find it.
        /// </summary>
        protected override void OnSerialize(System.Xml.Linq.XElement ele)
        {
            base.OnSerialize(ele);
            var eleSetting = new System.Xml.Linq.XElement(SegSetting);
            ele.Add(eleSetting);

            if (this.Setting.FormatContext != null)
            {
                eleSetting.Add(this.Setting.FormatContext.Serialize());
            }
        }

        protected override void OnDeserialize(System.Xml.Linq.XElement ele)
        {
            base.OnDeserialize(ele);

            // FormatContextSetting must be present, while its FormatContext child is optional;
            // without that child the current setting is left unchanged.
            var eleSetting = ele.Element(SegSetting).Element("FormatContext");
            if (eleSetting != null)
            {
                // The Name attribute picks the context type; if the service returns null for that
                // name, FormatContext becomes null and nothing is deserialized.
                var type = eleSetting.GetAttributeValue("Name", string.Empty);
                var service = ServiceManager.Instance.GetService<ITypeConverterService>();
                var formatContext = service.CreateTypeConversionFormatContext(type);
                if (formatContext != null)
                {
                    formatContext.Deserialize(eleSetting);
                }
                this.Setting.FormatContext = formatContext;
            }
        }

    }
}
