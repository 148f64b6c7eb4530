/*
 * Shows arrays as comma-separated text and passes every other value through unchanged. Each
 * element adds its ToString() and a comma, a null element adds only the comma, and the last comma
 * is removed. So {1, null, 3} becomes "1,,3", and an empty array becomes an empty string.
 * Converting back leaves the source unchanged.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    class CustomValueToStringConvertor : IValueConverter
    {
        private static readonly CustomValueToStringConvertor _instance = new CustomValueToStringConvertor();

        public static CustomValueToStringConvertor Instance => _instance;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
            {
                return Binding.DoNothing;
            }
            if (value is Array array)
            {
                string ret = String.Empty;

                foreach(var item in array)
                {
                    if (item != null)
                        ret += item.ToString();
                    ret += ",";
                }

                // An empty array leaves ret empty, and this check skips the Substring call, which
                // would get a length of -1.
                if (!String.IsNullOrEmpty(ret))
                {
                    return ret.Substring(0, ret.Length - 1);
                }
                else
                {
                    return ret;
                }    
            }

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
