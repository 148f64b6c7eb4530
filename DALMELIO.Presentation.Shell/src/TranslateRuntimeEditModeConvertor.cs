/*
 * Turns a bound value into translated text by prefixing it with "Recipe." and translating that
 * key, so a value Edit is looked up as "Recipe.Edit"; it converts in one direction only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.UserControls
{
    /// <summary>
    /// 运行编辑模式转换器
    /// </summary>
    internal class TranslateRuntimeEditModeConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            // Null and UnsetValue give Binding.DoNothing, so the target keeps its current text
            // instead of showing a lookup for an incomplete key.
            if (DependencyProperty.UnsetValue.Equals(value) ||
                value == null)
            {
                return Binding.DoNothing;
            }

            return $"Recipe.{value}".Translate(true);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        /// <summary>
        /// Shared instance; the converter holds no state, so one object can serve every binding.
        /// </summary>
        public static TranslateRuntimeEditModeConvertor Instance { get; } = new TranslateRuntimeEditModeConvertor();
    }
}
