/*
 * Converts two bound BindingData values, whose Value holds a Type, into the name of the type whose
 * format options apply to that pair. The strings it returns ("Double", "DateTime", "Array") are
 * the same names TypeFormatSelector compares against. Any other pair, or a wrong number of values,
 * yields an empty string.
 */
using DALMELIO.Presentation.ViewModels.AtomSetting.Setting;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Setting
{
    public class TypeFormatContentConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length == 2)
            {
                // Both values must be BindingData. A Value that is not a Type becomes null through
                // the 'as' cast, so it matches none of the branches.
                if (values[0] is BindingData bindingData && values[1] is BindingData elementBinding)
                {
                    // && binds tighter than ||. The test therefore reads as (string and double) or
                    // (double and string), so either direction between string and double returns
                    // "Double".
                    if ((bindingData.Value as Type) == typeof(string) && ((elementBinding.Value as Type) == typeof(double)) || (bindingData.Value as Type) == typeof(double) && (elementBinding.Value as Type) == typeof(string))
                    {
                        return typeof(double).Name;
                    }
                    else if ((bindingData.Value as Type) == typeof(DateTime) && ((elementBinding.Value as Type) == typeof(string)))
                    {
                        return typeof(DateTime).Name;
                    }
                    else if ((bindingData.Value as Type) == typeof(string) && ((elementBinding.Value as Type) == typeof(Array)))
                    {
                        return typeof(Array).Name;
                    }
                }
            }
            return string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
