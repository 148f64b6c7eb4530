/*
 * Converts between bound objects and a numeric type named by the ConverterParameter. A null or
 * blank parameter or "double" means double, "float" means float, and any other text means int,
 * compared without regard to case. The same choice is applied in both directions through
 * System.Convert.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    public class ObjectToNumericConvertor : IValueConverter
    {
        private static readonly ObjectToNumericConvertor _instance = new ObjectToNumericConvertor();

        public static ObjectToNumericConvertor Instance => _instance;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
            {
                return Binding.DoNothing;
            }

            string paramString = parameter as string;
            if (String.IsNullOrWhiteSpace(paramString) || paramString.ToLower() == "double")
            {
                return System.Convert.ToDouble(value);
            }
            else if (paramString.ToLower() == "float")
            {
                return System.Convert.ToSingle(value);
            }
            else 
            {
                // System.Convert.ToInt32 rounds a fractional value to the nearest integer with
                // ties to even, so 2.5 becomes 2 and 3.5 becomes 4. A failed conversion in this
                // direction throws, unlike in ConvertBack.
                return System.Convert.ToInt32(value);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
            {
                return Binding.DoNothing;
            }
            string paramString = parameter as string;
            // Values that cannot be converted, such as text that does not parse, are caught here,
            // so the source keeps its last valid value.
            try
            {
                if (String.IsNullOrWhiteSpace(paramString) || paramString.ToLower() == "double")
                {
                    return System.Convert.ToDouble(value);
                }
                else if (paramString.ToLower() == "float")
                {
                    return System.Convert.ToSingle(value);
                }
                else
                {
                    return System.Convert.ToInt32(value);
                }
            }
            catch
            {
                // 我猜暂时性转型失败，所以就默认不做
                return Binding.DoNothing;
            }
        }
    }
}
