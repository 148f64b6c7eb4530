using System;
using DALMELIO.Models.Base.DataFormatConversion;
using Xunit;

namespace DALMELIO.Models.Base.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void NumberIsWrittenWithFixedDigitsAndPadding()
        {
            var converter = new NumberToStringConverter(typeof(double));
            var context = new NumberToStringFormatContext { IsRegularFormat = true, TotalWidth = 8, NumberDecimalDigits = 2, PaddingChar = "0" };

            Assert.Equal("00003.14", converter.Convert(3.14159, context));
            context.PaddingMode = PaddingModeEnum.Right;
            Assert.Equal("3.140000", converter.Convert(3.14, context));
            Assert.Equal("3.14159", converter.Convert(3.14159, null));
        }

        [Fact]
        public void FormatContextSurvivesSavingAndLoading()
        {
            var saved = new NumberArrayToStringFormatContext { IsRegularFormat = true, TotalWidth = 5, NumberDecimalDigits = 1, PaddingChar = "*", PaddingMode = PaddingModeEnum.Right, Separator = ";" };
            var loaded = new NumberArrayToStringFormatContext();

            loaded.Deserialize(saved.Serialize());

            Assert.Equal("NumberArrayToString", saved.Serialize().Attribute("Name").Value);
            Assert.Equal(";", loaded.Separator);
            Assert.Equal("2.5**", new NumberToStringConverter(typeof(float)).Convert(2.5f, loaded));
        }

        [Fact]
        public void BooleanAndCharFollowTheirMode()
        {
            var boolConverter = new BooleanToStringConverter();
            var charConverter = new CharToStringConverter();

            Assert.Equal("true", boolConverter.Convert(true, new BooleanToStringFormatContext()));
            Assert.Equal("0", boolConverter.Convert(false, new BooleanToStringFormatContext { Mode = BooleanToStringModeEnum.ToByte }));
            Assert.Equal("65", charConverter.Convert('A', new CharToStringFormatContext { Mode = CharToStringModeEnum.ToDec }));
            Assert.Equal("a", charConverter.Convert('\n', new CharToStringFormatContext { Mode = CharToStringModeEnum.ToHex }));
        }

        [Fact]
        public void ValuesOfOtherTypesAreRejected()
        {
            Assert.Throws<ArgumentException>(() => new NumberToStringConverter(typeof(string)));
            Assert.False(new NumberToStringConverter(typeof(int)).CanConvert("abc"));
            Assert.False(new BooleanToStringConverter().CanConvert(1));
            Assert.False(new CharToStringConverter().CanConvert(null));
        }
    }
}
