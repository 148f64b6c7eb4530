/*
 * Formats numbers as strings. NumberToStringConverter accepts eleven numeric source types and,
 * given a context implementing INumberToStringFormatContext with IsRegularFormat set, writes the
 * value in fixed-point with NumberDecimalDigits decimals padded to TotalWidth; any other case
 * returns the value's own ToString. NumberToStringFormatContext holds these settings and stores
 * them as XML attributes, and NumberArrayToStringFormatContext adds Separator, with each subclass
 * writing its base's attributes before its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DALMELIO.Core.Serialization;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    public class NumberToStringFormatContext : TypeConversionFormatContextBase, INumberToStringFormatContext
    {
        public override string Name => "NumberToString";
        public bool IsRegularFormat { get; set; }
        public int TotalWidth { get; set; }
        public int NumberDecimalDigits { get; set; }
        public string PaddingChar { get; set; }
        public PaddingModeEnum PaddingMode { get; set; }

        /// <summary>
        /// IsRegularFormat stays false here, so a fresh context still takes the plain ToString path
        /// until that flag is set.
        /// </summary>
        public NumberToStringFormatContext()
        {
            TotalWidth = 6;
            NumberDecimalDigits = 3;
            PaddingChar = "0";
        }

        /// <summary>
        /// Copies all five settings into a new instance; Name needs no copy because each class
        /// returns a fixed one.
        /// </summary>
        public override ITypeConversionFormatContext Clone()
        {
            return new NumberToStringFormatContext
            {
                IsRegularFormat = IsRegularFormat,
                TotalWidth = TotalWidth,
                NumberDecimalDigits = NumberDecimalDigits,
                PaddingChar = PaddingChar,
                PaddingMode = PaddingMode,
            };
        }

        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            ele.SetAttributeValue("IsRegularFormat", IsRegularFormat);
            ele.SetAttributeValue("TotalWidth", TotalWidth);
            ele.SetAttributeValue("NumberDecimalDigits", NumberDecimalDigits);
            // SetAttributeValue removes the attribute when the value is null, so a null
            // PaddingChar is not written and later reads back as an empty string.
            ele.SetAttributeValue("PaddingChar", PaddingChar);
            ele.SetAttributeValue("PaddingMode", PaddingMode);
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            // IsRegularFormat falls back to its current value; the other settings fall back to
            // fixed defaults.
            IsRegularFormat = XmlHelper.GetAttributeValue<bool>(ele, "IsRegularFormat", IsRegularFormat);
            TotalWidth = XmlHelper.GetAttributeValue<int>(ele, "TotalWidth", 6);
            NumberDecimalDigits = XmlHelper.GetAttributeValue<int>(ele, "NumberDecimalDigits", 3);
            // A missing attribute gives an empty string, not the constructor's "0", and the
            // converter then pads with spaces.
            PaddingChar = XmlHelper.GetAttributeValue<string>(ele, "PaddingChar", string.Empty);
            PaddingMode = XmlHelper.GetAttributeValue<PaddingModeEnum>(ele, "PaddingMode", PaddingModeEnum.Left);
        }
    }

    public class NumberArrayToStringFormatContext : NumberToStringFormatContext, IArrayTypeConversionFormatContext
    {
        public override string Name => "NumberArrayToString";
        public string Separator { get; set; }
    
        /// <summary>
        /// Copies every base setting as well as Separator; a setting added to the base Clone must
        /// be added here too.
        /// </summary>
        public override ITypeConversionFormatContext Clone()
        {
            return new NumberArrayToStringFormatContext
            {
                IsRegularFormat = IsRegularFormat,
                TotalWidth = TotalWidth,
                NumberDecimalDigits = NumberDecimalDigits,
                PaddingChar = PaddingChar,
                PaddingMode = PaddingMode,
                Separator = Separator
            };
        }

        protected override void OnSerialize(XElement ele)
        {
            base.OnSerialize(ele);
            ele.SetAttributeValue("Separator", Separator ?? string.Empty);
        }

        protected override void OnDeserialize(XElement ele)
        {
            base.OnDeserialize(ele);
            Separator = XmlHelper.GetAttributeValue<string>(ele, "Separator", string.Empty);
        }
    }



    public class NumberToStringConverter : ToStringConverterBase
    {
        /// <summary>
        /// Membership is by exact Type, so nullable forms such as int? and enum types are refused.
        /// </summary>
        public static readonly HashSet<Type> SupportedTypes = new HashSet<Type>
        {
            typeof(int), typeof(uint), typeof(long), typeof(ulong), typeof(float), typeof(double),
            typeof(byte), typeof(sbyte), typeof(short), typeof(ushort),typeof(decimal)
        };
        public override Type SourceType { get; }
        public NumberToStringConverter(Type souceType)
        {
            // A null type also fails Contains and throws.
            if (!SupportedTypes.Contains(souceType))
            {
                throw new ArgumentException(string.Format("Not support {0} convert to string", souceType));
            }
            SourceType = souceType;
        }

        protected override string OnConvertToString(object sourceValue, ITypeConversionFormatContext formatContext)
        {
            var context = formatContext as INumberToStringFormatContext;
            if (context != null)
            {
                if (context.IsRegularFormat)
                {
                    // Every supported type, decimal and the 64-bit integers included, is widened
                    // to double first.
                    double doubleValue = System.Convert.ToDouble(sourceValue);
                    // The "f" format gives that many decimals in the current culture; e.g. 3.14159
                    // with 2 digits gives "3.14".
                    string result = doubleValue.ToString(string.Format("f{0}", context.NumberDecimalDigits));
                    // Text already at or beyond TotalWidth is returned as is and never cut.
                    if (result.Length < context.TotalWidth)
                    {
                        int diff = context.TotalWidth - result.Length;
                        string padingChar = context.PaddingChar;
                        if (string.IsNullOrEmpty(padingChar))
                        {
                            padingChar = " ";
                        }
                        // The padding string is repeated pc whole times and a prefix of remain
                        // characters covers the rest; e.g. "3.14" with TotalWidth 9 and
                        // PaddingChar "ab" gives diff 5, pc 2, remain 1.
                        int pc = diff / padingChar.Length;
                        int remain = diff % padingChar.Length;
                        if (remain > 0)
                        {
                            // The partial piece goes next to the number and the whole repeats go
                            // outside it, so Left gives "ababa3.14" and Right gives "3.14aabab".
                            string fix = padingChar.Substring(0, remain);
                            if (context.PaddingMode == PaddingModeEnum.Left)
                            {
                                result = fix + result;
                            }
                            else
                            {
                                result += fix;
                            }
                        }
                        var sb = new StringBuilder();
                        for (int i = 0; i < pc; i++)
                        {
                            sb.Append(padingChar);
                        }
                        if (context.PaddingMode == PaddingModeEnum.Left)
                        {
                            result = string.Format("{0}{1}", sb, result);
                        }
                        else
                        {
                            result = string.Format("{0}{1}", result, sb);
                        }
                    }
                    return result;
                }
            }
            // Reached when there is no number context or IsRegularFormat is false; a null
            // sourceValue throws here.
            return sourceValue.ToString();
        }

        protected override bool OnCanConvert(object value)
        {
            if (value == null)
            {
                return false;
            }
            // Any non-null value whose text parses as a double passes, whatever SourceType is;
            // e.g. "12.5" passes even for an int converter, while "abc" and "" fail.
            string svalue = value.ToString();
            if (svalue.Length == 0)
            {
                return false;
            }
            double dvalue;
            return double.TryParse(svalue, out dvalue);
        }
    }
}
