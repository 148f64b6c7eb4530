/*
 * Turns an array into one string: each element is converted by a converter for the element type,
 * and the pieces are joined. The element converter is fetched from the type-converter service the
 * first time it is needed. It is then kept in _elementConverter, so OnCanConvert and
 * OnConvertToString share it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DALMELIO.Core;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    public class ArrayToStringConverter : ToStringConverterBase, IArrayTypeConverter
    {
        #region Property

        #region Override
        public override Type SourceType { get; }
        #endregion

        public Type ElementType { get; }

        /// <summary>
        /// The service is asked for a converter from ElementType to this converter's
        /// DestinationType. If it returns something that isn't an IToStringConverter, the field
        /// stays null and the lookup repeats on the next access.
        /// </summary>
        private IToStringConverter ElementConverter => _elementConverter ?? (_elementConverter =
            ServiceManager.Instance.GetService<ITypeConverterService>()
                                  .CreateConverter(ElementType, DestinationType) as IToStringConverter);

        #endregion

        #region Construct

        public ArrayToStringConverter(Type elementType)
        {
            ElementType = elementType;
            SourceType = ElementType.MakeArrayType();
        }

        #endregion

        #region Method

        protected override string OnConvertToString(object sourceValue, ITypeConversionFormatContext formatContext)
        {
            var stringList = new List<string>();
            foreach (var item in (IEnumerable)sourceValue)
            {
                // Each element gets the same format context as the whole array, so a Mode set on
                // an array context applies to every element.
                var s = ElementConverter.Convert(item, formatContext);
                stringList.Add(s);
            }
            var separator = string.Empty;
            if (formatContext is IArrayTypeConversionFormatContext arrayFCTT)
            {
                // If the context has no separator, or is not an array context, the pieces run
                // together. Elements that convert to "1" and "2" give "12", and with separator ","
                // they give "1,2".
                separator = arrayFCTT.Separator ?? string.Empty;
            }
            return string.Join(separator, stringList);
        }

        protected override bool OnCanConvert(object value)
        {
            if (value == null || ElementConverter == null)
                return false;

            var valueType = value.GetType();
            // Only an exact element-type match qualifies, so an int[] is rejected by a converter
            // made for object.
            return valueType.IsArray && (valueType.GetElementType() == ElementType);
        }

        #endregion

        #region Event
        private IToStringConverter _elementConverter;

        #endregion
    }
}
