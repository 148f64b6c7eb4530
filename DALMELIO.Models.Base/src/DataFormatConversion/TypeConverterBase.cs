/*
 * The public CanConvert and Convert only forward to the protected OnCanConvert and OnConvert.
 * Convert never consults CanConvert, so callers check first when they need to.
 */
using System;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    public abstract class TypeConverterBase : ITypeConverter
    {
        public abstract Type SourceType { get;}
        public abstract Type DestinationType { get;}
        
        protected abstract object OnConvert(object sourceValue, ITypeConversionFormatContext formatContext);

        public bool CanConvert(object value)
        {
            return OnCanConvert(value);
        }
        public object Convert(object sourceValue, ITypeConversionFormatContext formatContext)
        {
            return OnConvert(sourceValue, formatContext);
        }


        protected virtual bool OnCanConvert(object value)
        {
            // By default a value passes when it is non-null and an instance of SourceType or of a
            // type derived from it or implementing it.
            return value != null && SourceType.IsInstanceOfType(value);
        }
    }
}
