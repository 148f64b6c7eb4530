/*
 * Argument guard extension methods. The string and object checks throw, while the collection check
 * returns a bool.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DALMELIO.Core.Utilities
{
    public static class Validator
    {

        public static void CheckArgumentNotNull(this object parameter, string name)
        {
            if (parameter == null)
                throw new ArgumentNullException(name);
        }

        public static bool CheckCollectionNotNullOrEmpty<T>(this IList<T>? parameter)
        {
            // Returns false for both a null list and an empty one.
            if (parameter != null && parameter.Count > 0)
                return true;
            return false;
        }

        public static void CheckArgumentStringNotNullOrEmpty(this string parameter, string name)
        {
            if (string.IsNullOrEmpty(parameter))
            {
                // For the name "path" the message reads "'path' is null or empty". It is formatted
                // with the current culture.
                string errorInfo = string.Format(CultureInfo.CurrentCulture,
                    "'{0}' is null or empty", name);
                throw new ArgumentException(errorInfo);
            }
        }
    }

}
