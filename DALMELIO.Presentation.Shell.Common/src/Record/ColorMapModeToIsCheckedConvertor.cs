/*
 * Drives a set of checkable options from one ColorMapMode value: each option passes one mode name
 * as its parameter, Convert reports whether the bound mode's text equals that name, and
 * ConvertBack writes that mode back only when its option becomes checked.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    internal class ColorMapModeToIsCheckedConvertor : IValueConverter
    {
        public static ColorMapModeToIsCheckedConvertor Instance { get; } = new ColorMapModeToIsCheckedConvertor();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value)
                || null == value)
            {
                // An unset or null source leaves the target as it is instead of forcing it
                // unchecked.
                return Binding.DoNothing;
            }

            string parameterString = parameter as string;

            // This is an exact, case-sensitive text comparison, so a null or non-string parameter
            // always gives false.
            return value.ToString() == parameterString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value)
                || null == value)
            {
                return Binding.DoNothing;
            }

            string parameterString = parameter as string;

            // Unchecking returns DoNothing, so an option being cleared never overwrites the mode
            // the newly checked option wrote.
            if ((Boolean)value == true)
            {
                // Enum.Parse throws if the parameter is null or not a member name.
                return (ColorMapMode)Enum.Parse(typeof(ColorMapMode), parameterString);
            }

            return Binding.DoNothing;
        }
    }
}
