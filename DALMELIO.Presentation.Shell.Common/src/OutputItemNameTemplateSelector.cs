/*
 * Holds three template selectors with the same logic and a multi-value converter. Each selector
 * returns Editable when the item is a boxed true, NonEdit when it is false, and null for anything
 * else, including null. The converter is a shared single instance that combines two bound flags,
 * select and manual, into one bool with a logical AND.
 */
using System.Windows;
using System.Windows.Controls;

namespace DALMELIO.Presentation.Shell.Common
{
    internal class OutputItemNameTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NonEdit { get; set; }
        public DataTemplate Editable { get; set; }

        /// <summary>
        /// A null or non-bool item fails the is-test and returns null. The catch also returns null.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is bool)
                {
                    bool select = (bool) item;
                    return select ? Editable : NonEdit;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }
    }

    internal class OutputItemTypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NonEdit { get; set; }
        public DataTemplate Editable { get; set; }

        /// <summary>
        /// Same selection rule as OutputItemNameTemplateSelector, with its own pair of templates.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is bool)
                {
                    bool select = (bool) item;
                    return select ? Editable : NonEdit;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }
    }

    internal class OutputItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate NonEdit { get; set; }
        public DataTemplate Editable { get; set; }

        /// <summary>
        /// Same selection rule again, for a third pair of templates.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            try
            {
                if (item is bool)
                {
                    bool select = (bool) item;
                    return select ? Editable : NonEdit;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// OutputItem显示模板转换器
    /// 决定 显示为 非编辑 还是 可编辑 的模板
    /// 第一个参数：select
    /// 第二个参数：manual
    /// </summary>
    internal class OutputItemNameTemplateSelectorConvertor : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// The converter holds no state, so this one instance serves every binding that uses
        /// Instance.
        /// </summary>
        private static readonly OutputItemNameTemplateSelectorConvertor _instance =
            new OutputItemNameTemplateSelectorConvertor();

        public static OutputItemNameTemplateSelectorConvertor Instance
        {
            get { return _instance; }
        }

        //只有select为true，表明选中，且manual表明手动模式下选中，表示为run状态时，才且为编辑态
        public object Convert(object[] values, System.Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // UnsetValue means a binding source has not resolved. Returning DoNothing leaves the
            // target as it is instead of failing the bool cast below.
            if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[1]))
                return System.Windows.Data.Binding.DoNothing;

            // true and false give false; only true and true give true. A resolved value that is
            // not a bool, such as null, throws InvalidCastException, which is not caught here.
            return (bool) values[0] && (bool) values[1];
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The converter is one-way; a TwoWay binding would throw here.
            throw new System.NotImplementedException();
        }
    }

}
