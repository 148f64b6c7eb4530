using System;
using System.Collections.Concurrent;

namespace DALMELIO.Models.Base.DataFormatConversion
{
    /// <summary>
    /// The converters and format contexts by source and destination type. It starts with those of
    /// this assembly: booleans, characters and numbers to text, and one-dimensional arrays of them.
    /// </summary>
    public class TypeConverterService : ITypeConverterService
    {
        private readonly ConcurrentDictionary<Tuple<Type, Type>, Func<Type, Type, ITypeConverter>> _converters = new ConcurrentDictionary<Tuple<Type, Type>, Func<Type, Type, ITypeConverter>>();
        private readonly ConcurrentDictionary<Tuple<Type, Type>, Func<Type, Type, ITypeConversionFormatContext>> _contexts = new ConcurrentDictionary<Tuple<Type, Type>, Func<Type, Type, ITypeConversionFormatContext>>();
        private readonly ConcurrentDictionary<string, Tuple<Type, Type>> _contextNames = new ConcurrentDictionary<string, Tuple<Type, Type>>();

        public TypeConverterService()
        {
            var stringType = typeof(string);
            Register(new BooleanToStringConverter());
            Register(typeof(bool), stringType, (s, d) => new BooleanToStringFormatContext());
            Register(typeof(bool[]), stringType, (s, d) => new ArrayToStringConverter(typeof(bool)));
            Register(typeof(bool[]), stringType, (s, d) => new BooleanArrayToStringFormatContext());
            Register(new CharToStringConverter());
            Register(typeof(char), stringType, (s, d) => new CharToStringFormatContext());
            Register(typeof(char[]), stringType, (s, d) => new ArrayToStringConverter(typeof(char)));
            Register(typeof(char[]), stringType, (s, d) => new CharArrayToStringFormatContext());
            foreach (var number in NumberToStringConverter.SupportedTypes)
            {
                Register(number, stringType, (s, d) => new NumberToStringConverter(s));
                Register(number, stringType, (s, d) => new NumberToStringFormatContext());
                Register(number.MakeArrayType(), stringType, (s, d) => new ArrayToStringConverter(s.GetElementType()));
                Register(number.MakeArrayType(), stringType, (s, d) => new NumberArrayToStringFormatContext());
            }
        }

        /// <summary>
        /// Null when no converter is registered for the pair.
        /// </summary>
        public ITypeConverter CreateConverter(Type srcType, Type dstType)
        {
            return _converters.TryGetValue(Tuple.Create(srcType, dstType), out var creator) ? creator(srcType, dstType) : null;
        }

        public void Register(Type srcType, Type dstType, ITypeConverter converter)
        {
            Register(srcType, dstType, (s, d) => converter);
        }

        public void Register(Type srcType, Type dstType, Func<Type, Type, ITypeConverter> creator)
        {
            _converters[Tuple.Create(srcType, dstType)] = creator;
        }

        /// <summary>
        /// The context is also found by the name it writes to XML, which a first one made here
        /// tells.
        /// </summary>
        public void Register(Type srcType, Type dstType, Func<Type, Type, ITypeConversionFormatContext> creator)
        {
            var key = Tuple.Create(srcType, dstType);
            _contexts[key] = creator;
            _contextNames.TryAdd(creator(srcType, dstType).Name, key);
        }

        public void Register(ITypeConverter converter)
        {
            Register(converter.SourceType, converter.DestinationType, converter);
        }

        /// <summary>
        /// A new context for the pair; null when none is registered.
        /// </summary>
        public ITypeConversionFormatContext CreateTypeConversionFormatContext(Type srcType, Type dstType)
        {
            return _contexts.TryGetValue(Tuple.Create(srcType, dstType), out var creator) ? creator(srcType, dstType) : null;
        }

        /// <summary>
        /// A new context of the name; null for an unknown name.
        /// </summary>
        public ITypeConversionFormatContext CreateTypeConversionFormatContext(string name)
        {
            return name != null && _contextNames.TryGetValue(name, out var key) ? CreateTypeConversionFormatContext(key.Item1, key.Item2) : null;
        }

        /// <summary>
        /// The type values of this type are converted as: a nullable type's underlying type, for
        /// a boxed nullable value is a value of it.
        /// </summary>
        public Type GetAvailableType(Type type)
        {
            return Nullable.GetUnderlyingType(type) ?? type;
        }
    }
}
