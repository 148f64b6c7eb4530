/*
 * A multi-value converter that picks one of two strings by a bool. values[0] is the flag,
 * values[1] is the text for true and values[2] is the text for false; for example {true, "On",
 * "Off"} gives "On". If there are fewer than three values, any value is unset, or the flag is not
 * a bool, the target is left unchanged. Converting back throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    class BoolDisplayMultiConvertor : IMultiValueConverter
    {
        private static readonly BoolDisplayMultiConvertor _instance = new BoolDisplayMultiConvertor();

        public static BoolDisplayMultiConvertor Instance => _instance;

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 3)
            {
                return Binding.DoNothing;
            }
            else
            {
                if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[1]) || DependencyProperty.UnsetValue.Equals(values[2]))
                {
                    return Binding.DoNothing;
                }

                var boolValue = values[0];
                if (boolValue is bool)
                {
                    bool val = (bool)boolValue;

                    // Both texts are cast directly, so each must be a string or null; any other
                    // type throws InvalidCastException.
                    var valTrue = (string)values[1];
                    var valFalse = (string)values[2];

                    if (val == false)
                    {
                        return valFalse;
                    }
                    else
                    {
                        return valTrue;
                    }
                }
                else
                {
                    return Binding.DoNothing;
                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
