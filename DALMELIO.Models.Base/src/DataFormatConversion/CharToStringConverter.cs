using System;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.DataFormatConversion
{
#if false // repeat of the enum built in CharToStringModeEnum.cs
    public enum CharToStringModeEnum
    {
        ToString,
        ToDec,
        ToHex,
    }
#endif
    public class CharToStringFormatContext : TypeConversionFormatContextBase, ICharToStringFormatContext
    {
        public override string Name => "CharToString";

        public CharToStringModeEnum Mode { get; set; }
        public override ITypeConversionFormatContext Clone()
        {
            return new CharToStringFormatContext
            {
                Mode = this.Mode,
            };
        }
        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // A missing Mode attribute reads as ToString.
            Mode = XmlHelper.GetAttributeValue<CharToStringModeEnum>(ele, "Mode", CharToStringModeEnum.ToString);
        }
        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            ele.SetAttributeValue("Mode", Mode);
        }
    }
    public class CharArrayToStringFormatContext : CharToStringFormatContext, IArrayTypeConversionFormatContext
    {
        public override string Name => "CharArrayToString";
        public string Separator { get; set; }
        public override ITypeConversionFormatContext Clone()
        {
            // The clone copies Separator and Mode only.
            return new CharArrayToStringFormatContext
            {
                Separator = this.Separator,
                Mode = this.Mode,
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
    public sealed class CharToStringConverter :ToStringConverterBase
    {
        private static readonly Type _charType = typeof(System.Char);

        public sealed override Type SourceType { get { return _charType; } }

        protected override string OnConvertToString(object sourceValue, ITypeConversionFormatContext formatContext)
        {
            var value = (char)sourceValue;
            if (formatContext is ICharToStringFormatContext charFCTSFCT)
            {
                switch (charFCTSFCT.Mode)
                {
                    case CharToStringModeEnum.ToString:
                        return value.ToString();
                    case CharToStringModeEnum.ToDec:
                        // The character's UTF-16 code is written in decimal, for example 'A' gives
                        // "65".
                        return System.Convert.ToString((int)value, 10);
                    case CharToStringModeEnum.ToHex:
                        // The hex output is lowercase and not padded, for example 'A' gives "41"
                        // and '\n' gives "a".
                        return System.Convert.ToString((int)value, 16);
                }
            }
            // A null or unrelated context, or an undefined Mode value, falls back to the plain
            // character.
            return value.ToString();
        }
    }
}
