/*
 * Turns a compare record's diff action into a WPF Visibility for bindings. The static
 * VisibleByAction switch controls everything: while it is false, every value shows; while it is
 * true, only some actions show and any value that is not an action collapses. ConvertBack is not
 * supported, so bindings that use this must be one-way.
 */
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
        /// <summary>
        /// A shared instance for bindings to reference; the converter keeps no per-instance state.
        /// </summary>
        public static ActionToVisibilityConverter Instance = new ActionToVisibilityConverter();

        /// <summary>
        /// Read on every Convert call, so a change affects only conversions that run after it.
        /// </summary>
        public static bool VisibleByAction = false ;

        public  object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (VisibleByAction == false)
                return Visibility.Visible;

            // A null or non-enum value fails this type pattern and falls to the else branch, which
            // collapses it.
            if (value is DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction action)
            {
                switch (action)
                {
                    // Only what the compare marks as differing stays visible: Change, ChildChanged
                    // (a record holding a change), Add and Remove. None, Ignored and the rest are hidden.
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.ValueSame://实际值相同，隐藏
                        return Visibility.Collapsed;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.Change://实际值不同，显示
                        return Visibility.Visible;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.ChildChanged://子项不同，显示
                        return Visibility.Visible;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.Add://新增，显示
                        return Visibility.Visible;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.ArrayChanged://实际值不同，隐藏
                        return Visibility.Collapsed;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.StructChanged://实际值不同，隐藏
                        return Visibility.Collapsed;
                    case DALMELIO.CognexExt.Models.EvrinexCompare.ReflectionRecordDiffAction.Remove://删除，显示
                        return Visibility.Visible;
                    // Any action not named above lands here and is hidden.
                    default:
                        return Visibility.Collapsed;
                }
            }
            else
                return Visibility.Collapsed;

        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always throws, so a two-way binding fails when it tries to write back.
            throw new NotSupportedException();
        }
    }
}
