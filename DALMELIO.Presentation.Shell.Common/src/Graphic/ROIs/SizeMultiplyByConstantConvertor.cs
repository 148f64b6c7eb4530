/*
 * One-way WPF value converter that multiplies a bound double by the number given as the converter
 * parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    internal class SizeMultiplyByConstantConvertor : IValueConverter
    {
       public static SizeMultiplyByConstantConvertor Instance { get; } = new SizeMultiplyByConstantConvertor();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or unset input returns Binding.DoNothing, leaving the target unchanged.
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
            {
                return Binding.DoNothing;
            }

            // The unboxing cast requires the value to be a boxed double.
            var srcValue = (double)value;
            // Parameter is parsed with the invariant culture, e.g. "0.5" halves a width of 20 to 10.
            var multiple = double.Parse(parameter.ToString(), CultureInfo.InvariantCulture);
            return srcValue * multiple;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Target-to-source updates are ignored.
            return Binding.DoNothing;
        }
    }
}
