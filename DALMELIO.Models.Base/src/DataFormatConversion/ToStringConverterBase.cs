/*
 * Fixes the destination type to string and sends both the object-returning ITypeConverter.Convert
 * and the string-returning IToStringConverter.Convert into one abstract OnConvertToString.
 * Subclasses therefore implement only that method plus SourceType, and either call path gives the
 * same text.
 */
using System;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    public abstract class ToStringConverterBase : TypeConverterBase, IToStringConverter
    {
        private static readonly Type _typeString = typeof(string);


        protected abstract string OnConvertToString(object sourceValue, ITypeConversionFormatContext formatContext);

        public sealed override Type DestinationType => _typeString;

        protected sealed override object OnConvert(object sourceValue, ITypeConversionFormatContext formatContext)
        {
            return OnConvertToString(sourceValue, formatContext);
        }

        string IToStringConverter.Convert(object sourceValue, ITypeConversionFormatContext formatContext)
        {
            return OnConvertToString(sourceValue, formatContext);
        }
    }
}
