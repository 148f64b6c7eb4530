using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.DataFormatConversion
{
#if false // repeat of the enum built in BooleanToStringModeEnum.cs
    /// <summary>
    /// 布尔类型的转换目标格式
    /// </summary>
    public enum BooleanToStringModeEnum
    {
        ToString,
        ToByte,
    }
#endif
    public class BooleanToStringFormatContext : TypeConversionFormatContextBase, IBooleanToStringFormatContext
    {
        public override string Name => "BooleanToString";

        /// <summary>
        /// 使用模式
        /// </summary>
        public BooleanToStringModeEnum Mode { get; set; }
        /// <summary>
        /// The clone copies only Mode; whatever the base class holds is not carried over.
        /// </summary>
        public override ITypeConversionFormatContext Clone()
        {
            return new BooleanToStringFormatContext
            {
                Mode = this.Mode,
            };
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // A missing Mode attribute reads as ToString.
            Mode = XmlHelper.GetAttributeValue<BooleanToStringModeEnum>(ele, "Mode", BooleanToStringModeEnum.ToString);
        }
        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            ele.SetAttributeValue("Mode", Mode);
        }
    }
    public class BooleanArrayToStringFormatContext : BooleanToStringFormatContext, IArrayTypeConversionFormatContext
    {
        public override string Name => "BooleanArray";
        public string Separator { get; set; }
        public override ITypeConversionFormatContext Clone()
        {
            return new BooleanArrayToStringFormatContext
            {
                Mode = this.Mode,
                Separator = this.Separator,
            };
        }
        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            // A null separator is written as empty, so after a round trip it reads back as an
            // empty string instead of null.
            ele.SetAttributeValue("Separator", Separator ?? string.Empty);
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            Separator = XmlHelper.GetAttributeValue<string>(ele, "Separator", string.Empty);
        }
    }
    /// <summary>
    /// 布尔类型转化为字符串
    /// </summary>
    public sealed class BooleanToStringConverter :ToStringConverterBase
    {
        public const string TrueString = "true";

        public const string FalseString = "false";

        private static readonly Type _boolType = typeof(System.Boolean);

        public sealed override Type SourceType { get { return _boolType; } }

        protected override string OnConvertToString(object sourceValue, ITypeConversionFormatContext formatContext)
        {
            // The cast throws for any value that isn't a bool; the base class is expected to
            // filter values by SourceType first.
            var value = (bool)sourceValue;
            // Any context that isn't a boolean context, including null, falls through to the
            // "true"/"false" text.
            if (formatContext is IBooleanToStringFormatContext boolCTSFCT
                && boolCTSFCT.Mode == BooleanToStringModeEnum.ToByte)
            {
                // In ToByte mode the output is "1" or "0", and with a comma separator an array
                // becomes, for example, "1,0,1".
                return value ? "1" : "0";
            }
            else
            {
                return value ? TrueString : FalseString;
            }
        }
    }
}
