/*
 * Three value converters: one ANDs two boolean inputs, one turns a Type into a readable name, and
 * one scales a thickness inversely to a zoom factor with a floor of 10. TypeToString is also
 * called directly, as SelectTypeControl does to label inserted entries. It recurses through
 * generic arguments and array element types and gives translated labels for three domain types.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;
using DALMELIO.Services.Zalnovio;
using DALMELIO.Services.Zalnovio.MPA;

namespace DALMELIO.Presentation.Shell.Common
{
    internal class OutputItemTypeTemplateSelectorConvertor : IMultiValueConverter
    {
        public static OutputItemTypeTemplateSelectorConvertor Instance => _instance;

        /// <summary>
        /// combinate if bool is expanded and output item type is a MultiOutputItem bool to enable showing submitbutton
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both inputs must be bools once set; if either is unset, the target keeps its value
            // rather than turning false.
            if (DependencyProperty.UnsetValue.Equals(values[0]))
                return Binding.DoNothing;

            if (DependencyProperty.UnsetValue.Equals(values[1]))
                return Binding.DoNothing;

            return (bool)values[0] && (bool)values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static readonly OutputItemTypeTemplateSelectorConvertor _instance = new();
    }

    public class TypeToStringConvertor : IValueConverter
    {
        public static TypeToStringConvertor Instance => _instance;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value)) return Binding.DoNothing;

            if (value is null) return string.Empty;

            return TypeToString((Type)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public static string TypeToString(Type type)
        {
            // Generic and array checks come first, so a generic type implementing IConnectorData
            // gets the generic form, not the translated label.
            if (type.IsGenericType)
            {
                Type[] args = type.GenericTypeArguments;
                string[] parts = type.Name.Split('`');
                string name = parts[0] + "<";
                // An open generic definition such as typeof(List<>) has no type arguments, so only
                // "List" is returned.
                if (args.Length == 0) return parts[0];
                // The arity after the backtick drives the loop: Dictionary<string,int> has Name
                // "Dictionary`2", so n = 2 and the result is "Dictionary<String,Int32>", with no
                // space.
                int n = int.Parse(parts.LastOrDefault());
                for (int i = 0; i < n; i++)
                {
                    name += TypeToString(args[i]);
                    if (i < n - 1)
                    {
                        name += ",";
                    }
                }
                name += ">";

                return name;

            }
            // add for supporting the array type of recipe parameter
            else if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                int rank = type.GetArrayRank();
                string arrayName = TypeToString(elementType); // 递归处理元素类型
                // Adds one "[]" per dimension: double[] gives "Double[]", and a rank-2 int array
                // gives "Int32[][]".
                for (int i = 0; i < rank; i++)
                {
                    arrayName += "[]"; // 为每个维度添加后缀
                }
                return arrayName;
            }
            // add for supporting connector data
            else if (typeof(IConnectorData).IsAssignableFrom(type))
            {
                return TranslateHelper.Translate("Recipe.ConnectorData", true, false);
            }
            else if(typeof(ModulePath)== type)
            {
                return TranslateHelper.Translate("Recipe.ModulePath", true, false);
            }
            else if (typeof(MPAAdjustImageData) == type)
            {
                return TranslateHelper.Translate("Recipe.ImageParameter", true, false);
            }
            else
                return type.Name;
        }


        private static readonly TypeToStringConvertor _instance = new();
    }

    public class ZoomToThicknessConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double zoomParam = (double)value;
            double theThickness = System.Convert.ToDouble(parameter) / zoomParam;
            // Floors the result at 10: with parameter 20, zoom 4 gives 5, which is raised to 10,
            // while zoom 0.5 gives 40.
            theThickness = theThickness <= 10 ? 10 : theThickness;
            return theThickness;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
