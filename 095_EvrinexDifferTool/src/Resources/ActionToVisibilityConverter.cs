using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace EvrinexDifferTool.Resources
{
    /// <summary>
    /// ActionToVisibilityConverter 比对动作和Visibility枚举之间的转换器
    /// </summary>
    public class ActionToVisibilityConverter : IValueConverter
    {
        public static ActionToVisibilityConverter Instance = new ActionToVisibilityConverter();

        /// <summary>
        /// Global switch read by every binding that uses this converter. While it is false, every
        /// value, including null, shows as Visible.
        /// </summary>
        public static bool VisibleByAction = false ;

        public  object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (VisibleByAction == false)
                return Visibility.Visible;

            // When filtering is on, anything that is not a diff action, null included, is
            // collapsed.
            if (value is DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction action)
            {
                switch (action)
                {
                    // Only ValueChanged, RowChanged, LieChanged and DescribeSame stay visible.
                    // ValueSame, ArrayChanged and StructChanged are hidden.
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.ValueSame://实际值相同，隐藏
                        return Visibility.Collapsed;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.ValueChanged://实际值不同，显示
                        return Visibility.Visible;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.RowChanged://实际值不同，显示
                        return Visibility.Visible;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.LieChanged://实际值不同，显示
                        return Visibility.Visible;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.ArrayChanged://实际值不同，隐藏
                        return Visibility.Collapsed;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.StructChanged://实际值不同，隐藏
                        return Visibility.Collapsed;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.DescribeSame://描述方案相同，显示
                        return Visibility.Visible;
                    // Any action not listed here is collapsed, including values added to the enum
                    // later.
                    default:
                        return Visibility.Collapsed;
                }
            }
            else
                return Visibility.Collapsed;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way converter only.
            throw new NotSupportedException();
        }
    }
}
