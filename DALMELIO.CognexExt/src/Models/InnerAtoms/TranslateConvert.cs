/*
 * Translates a parameter name for display. A name such as "3_Threshold", with an integer before
 * its first underscore, keeps "3_" and translates the remainder "Threshold" without any prefix.
 * Any other non-empty string is looked up as "InnerAtoms." plus the name. Values that are not
 * strings, and empty strings, are returned unchanged.
 */
using System;
using System.Linq;
using System.Windows.Data;
using DALMELIO.Infrastructure.Utilities;
namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    /// <summary>
    /// 翻译，参数模式中的名称会自动进行翻译
    /// </summary>
    public class TranslateConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string name)
            {
                string[] sArray = name.Split('_');
                if (sArray.Count() > 1 && int.TryParse(sArray[0], out int num))
                {
                    return sArray[0] + "_" + TranslateHelper.Translate(name.Replace(sArray[0] + "_", ""), true);
                }
                if (name is not null and not "")
                {
                    return TranslateHelper.Translate("InnerAtoms." + name, true);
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
