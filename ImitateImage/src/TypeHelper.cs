/*
 * Converts attribute text to a requested type, returning default(T) for null, empty or
 * unconvertible input.
 */
using System;

namespace ImitateImage
{
    public static class TypeHelper
    {
        public static T CastFromString<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }

            Type t = typeof(T);

            if (t == typeof(string))
            {
                return (T)(object)value;
            }

            // bool需要特殊处理下,因为默认情况下不能将字符串0或1转为真切的bool类型
            if (t == typeof(bool) && (value == "0" || value == "1"))
            {
                return (T)(object)(value != "0");
            }

            try
            {
                // enum
                if (t.IsEnum)
                {
                    // Enum names are matched ignoring case.
                    return (T)Enum.Parse(t, value, true);
                }

                // Other types go through Convert.ChangeType, so bools also accept "true"/"false"
                // and "True" gives true just as "1" does.
                return (T)Convert.ChangeType(value, t);
            }
            catch
            {
                // Any conversion exception becomes default(T); for example "abc" as int gives 0.
                return default(T);
            }
        }
    }
}
