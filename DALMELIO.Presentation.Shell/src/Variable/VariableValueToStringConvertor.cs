/*
 * Binding converter that shows array values as comma-separated text and passes any other value
 * through unchanged. A single shared instance is exposed through Instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.UserControls.Variable
{
    public class VariableValueToStringConvertor : IValueConverter
    {
        private static readonly VariableValueToStringConvertor _instance = new VariableValueToStringConvertor();

        public static VariableValueToStringConvertor Instance => _instance;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //当第一次加载此转换器时，系统默认传来一个参数：DependencyProperty.UnsetValue,绑定此类型时，
            //应该返回：Binding.DoNothing(值表示不传递值，转换失败。若返回：null则表示正常传递值)

            if (DependencyProperty.UnsetValue.Equals(value))
            {
                return Binding.DoNothing;
            }

            try
            {
                // A null element adds no text but still gets a separator, so {1, null, 3} gives
                // "1,,3". An empty array gives an empty string.
                if (value is Array)
                {
                    string s = string.Empty;
                    foreach (var v in (Array) value)
                    {
                        if (v != null)
                        {
                            s += v.ToString();
                        }

                        s += ",";
                    }

                    return string.IsNullOrEmpty(s) ? s : s.Substring(0, s.Length - 1);
                }
                else
                {
                    return value;
                }
            }
            catch
            {
                // If formatting throws, Binding.DoNothing is returned, so the target keeps its
                // previous value.
                return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way: edits in the target are never written back through it.
            return Binding.DoNothing;
        }
    }
}
