/*
 * Clamps a double to the range of an integer type named by the ConverterParameter. The parameter
 * is lowercased and tested in order, and the first match wins. A null value or parameter, or an
 * unknown name, returns Binding.DoNothing, and every result is returned as a double. Converting
 * back leaves the source unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    class CustomValueMinMaxConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null || parameter == null)
            {
                return Binding.DoNothing;
            }

            // The value must be a boxed double, and the parameter must be a string; an int value
            // throws InvalidCastException, and a non-string parameter makes ToLower throw.
            var doubleValue = (double)value;
            var paramString = (parameter as string).ToLower();

            // This test runs first, so any parameter containing both "min" and "u" only gets a
            // lower bound of 0 and no upper bound. For example, "minuint" turns -5.0 into 0.0 and
            // leaves 5e12 unchanged.
            if (paramString.Contains("min") && paramString.Contains("u")) // uint, ushort...
            {
                return Math.Max(0, doubleValue);
            }

            // The signed min* names clamp on both sides, just like the max* names below, so
            // "minint16" and "maxint16" both turn 40000.0 into 32767.0 and -40000.0 into -32768.0.
            if (paramString == "minint")
            {
                return Math.Min(int.MaxValue, Math.Max(int.MinValue, doubleValue));
            }
            if (paramString == "minint16")
            {
                return Math.Min(Int16.MaxValue, Math.Max(Int16.MinValue, doubleValue));
            }
            if (paramString == "minint64")
            {
                return Math.Min(Int64.MaxValue, Math.Max(Int64.MinValue, doubleValue));
            }
            if (paramString == "maxint")
            {
                return Math.Max(int.MinValue, Math.Min(int.MaxValue, doubleValue));
            }
            if (paramString == "maxuint")
            {
                return Math.Max(0, Math.Min(uint.MaxValue, doubleValue));
            }
            if (paramString == "maxint16")
            {
                return Math.Max(Int16.MinValue, Math.Min(Int16.MaxValue, doubleValue));
            }
            if (paramString == "maxuint16")
            {
                return Math.Max(0, Math.Min(UInt16.MaxValue, doubleValue));
            }
            if (paramString == "maxint64")
            {
                return Math.Max(Int64.MinValue, Math.Min(Int64.MaxValue, doubleValue));
            }
            if (paramString == "maxuint64")
            {
                return Math.Max(0, Math.Min(UInt64.MaxValue, doubleValue));
            }

            return Binding.DoNothing;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public static CustomValueMinMaxConvertor Instance { get; } = new CustomValueMinMaxConvertor();
    }
}
