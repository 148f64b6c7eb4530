/*
 * Turns a recipe item's value into display text. Arrays become comma-separated lists, connector
 * data becomes a translated pin-count label, and any other value passes through unchanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DALMELIO.Infrastructure.Utilities;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.Shell.UserControls.Recipe
{
    class RecipeItemValueToStringConvertor : IValueConverter
    {
        private static readonly RecipeItemValueToStringConvertor _instance = new RecipeItemValueToStringConvertor();

        public static RecipeItemValueToStringConvertor Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
                return Binding.DoNothing;

            // Null elements leave an empty slot, so {1, null, 3} gives "1,,3". The trailing comma
            // is trimmed, and an empty array gives an empty string.
            if(value is System.Array arr)
            {
                string strVal = string.Empty;
                foreach (var data in arr)
                {
                    if (data != null)
                        strVal += data.ToString();
                    strVal += ",";
                }
                return string.IsNullOrEmpty(strVal) ? strVal : strVal.Substring(0, strVal.Length - 1);
            }
            else if (value is IConnectorData connector)
            {
                // Shows the translated Recipe.PinCount label and the number of pins; a connector
                // with 4 pins shows the label followed by ": 4".
                return string.Format("{0}: {1}", TranslateHelper.Translate("Recipe.PinCount"), connector.Pins.Count);
            }
            else
            {
                return value;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
