/*
 * Converts between strings and booleans for two-way bindings, and a markup extension hands out one
 * shared converter. Convert gives true only for text equal to "True" in any letter case, and false
 * for everything else. ConvertBack writes bool.TrueString or bool.FalseString.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace DALMELIO.Presentation.Shell.Common.Extensions
{
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class StringToBoolConverterExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {

            return StringToBoolConverter.Instance;
        }
    }

    public class StringToBoolConverter : IValueConverter
    {
        public static StringToBoolConverter Instance { get; } = new StringToBoolConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string str)
            {
                // The comparison ignores case. For example, "TRUE" and "true" give true, while
                // "yes", "1", an empty string and null all give false.
                if (string.Equals((string)value, bool.TrueString, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
            {
                if (false == b)
                {
                    return bool.FalseString;
                }
                return bool.TrueString;
            }

            // Anything that is not a bool, including null, is written back as "False".
            return bool.FalseString;
        }
    }
}
