/*
 * Describes a converter from SourceType to DestinationType; CanConvert tests a value and Convert
 * applies a format context.
 */
using System;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface ITypeConverter
    {
        Type SourceType { get; }
        Type DestinationType { get; }
        object Convert(object sourceValue, ITypeConversionFormatContext formatContext);
        bool CanConvert(object value);
    }
}
