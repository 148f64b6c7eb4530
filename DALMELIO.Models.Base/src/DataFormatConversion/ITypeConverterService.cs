/*
 * A registry of converters and format contexts keyed by source and destination types: converters
 * register as instances or as creator functions, format context creators register per type pair,
 * and a context can also be created by name.
 */
using System;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    public interface ITypeConverterService
    {
        ITypeConverter CreateConverter(Type srcType, Type dstType);
        void Register(Type srcType, Type dstType, ITypeConverter converter);
        void Register(Type srcType, Type dstType, Func<Type, Type, ITypeConverter> creator);
        void Register(Type srcType, Type dstType, Func<Type, Type, ITypeConversionFormatContext> creator);
        void Register(ITypeConverter converter);
        ITypeConversionFormatContext CreateTypeConversionFormatContext(Type srcType, Type dstType);
        ITypeConversionFormatContext CreateTypeConversionFormatContext(string name);
        Type GetAvailableType(Type type);
    }
}
