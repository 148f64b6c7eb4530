/*
 * Converts a configuration string to the requested type and falls back to default(T) instead of
 * throwing.
 */
using System;

namespace DALMELIO.Core
{
    /// <summary>
    ///     类型转换帮助类
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        ///     将字符串转换成T类型的数值
        /// </summary>
        /// <typeparam name="T"> 参数类型 </typeparam>
        /// <param name="value"> 待转换的字符串 </param>
        /// <param name="isExternalPluginIcon"> 为true时转换失败不记录错误日志 </param>
        /// <returns> 返回值类型 </returns>
        public static T CastFromString<T>(this string value, bool isExternalPluginIcon = false)
        {
            if (string.IsNullOrEmpty(value)) return default(T);

            var destType = typeof(T);

            if (destType == typeof(string)) return (T)(object)value;

            // Only "0" and "1" are handled here; other text such as "true" goes on to
            // Convert.ChangeType, and "2" fails there and yields false.
            if (destType == typeof(bool))
                if (value == "0" || value == "1")
                    return (T)(object)(value != "0");
            try
            {
                if (destType.IsEnum)
                    return (T)Enum.Parse(destType, value, true);

                return (T)Convert.ChangeType(value, destType);
            }
            catch
            {
                // The flag only suppresses the log; the result is still default(T).
                if (!isExternalPluginIcon)
                {
                    Logger.WriteLineError(string.Format("Failed to convert value. ori:{0} to Type: {1}", value,
                        typeof(T)));
                }

                return default(T);
            }
        }
    }
}
