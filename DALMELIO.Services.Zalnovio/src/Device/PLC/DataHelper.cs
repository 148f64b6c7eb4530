/*
 * Converts PLC text values into typed arrays and turns values back into text. The array TryParse
 * runs the converter over each string through the single-value TryParse, which turns any exception
 * into false. FormatToString passes enumerables that are not strings to Join, which writes each
 * element's text with separators between them.
 */
using System;
using System.Collections;
using System.Text;

namespace DALMELIO.Services.Zalnovio.Device.PLC
{
    public static class DataHelper
    {
        /// <summary>
        /// Stops at the first failure and returns false. Output then holds the items converted so
        /// far and default(T) for the rest.
        /// </summary>
        public static bool TryParse<T>(this string[] strArray, Func<string, T> converter, out T[] output)
        {
            output = new T[strArray.Length];
            for (int i = 0; i < strArray.Length; i++)
            {
                var str = strArray[i];
                if (!DataHelper.TryParse<T>(converter, str, out T result))
                {
                    return false;
                }
                output[i] = result;
            }
            return true;
        }

        public static bool TryParse<T>(Func<string, T> converter, string str, out T value)
        {
            // Set before the call so that a converter that throws leaves default(T), e.g. 0 for
            // int.
            value = default(T);
            try
            {
                value = converter(str);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static string FormatToString(object value, string separator = ",")
        {
            if (value == null)
            {
                return string.Empty;
            }
            // Tested before IEnumerable because a string enumerates its chars, so "ab" would
            // otherwise come out as "a,b".
            if (value is string str)
            {
                return str;
            }
            Type type = value.GetType();
            if (!typeof(IEnumerable).IsAssignableFrom(type))
            {
                return value.ToString();
            }
            return Join((IEnumerable)value, separator);
        }

        public static string Join(IEnumerable values, string separator)
        {
            if (values == null)
            {
                throw new ArgumentNullException("values");
            }
            // A null separator joins the items with nothing between them.
            if (separator == null)
            {
                separator = string.Empty;
            }
            values.GetEnumerator();
            var enumerator = values.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                return string.Empty;
            }
            var stringBuilder = new StringBuilder();
            var current = enumerator.Current;
            // A null element adds no text, but its separator is still written, so [1, null, 3]
            // with "," gives "1,,3".
            if (current?.ToString() is string str)
            {
                stringBuilder.Append(str);
            }
            while (enumerator.MoveNext())
            {
                stringBuilder.Append(separator);
                current = enumerator.Current;
                if (current?.ToString() is string str2)
                {
                    stringBuilder.Append(str2);
                }
            }
            return stringBuilder.ToString();
        }
    }
}
