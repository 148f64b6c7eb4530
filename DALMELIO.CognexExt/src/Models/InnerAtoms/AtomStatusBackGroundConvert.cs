/*
 * Maps an AtomStatus to the background brush of a step's view: None gives transparent, Invalid
 * gold, Succeessful light green and Failed red. Any value that is not an AtomStatus, or is a
 * status not listed, returns Binding.DoNothing, so the target keeps whatever background it already
 * has. Converting back never changes the source.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DALMELIO.Models.Base.Specific.Enums;
namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    /// <summary>
    /// 用于步骤View的后台颜色转换
    /// </summary>
    public class AtomStatusBackGroundConvert : IValueConverter
    {
        /// <summary>
        /// The brushes are built once per converter instance, and every binding that uses that
        /// instance gets the same brush objects.
        /// </summary>
        SolidColorBrush NoneColor = new SolidColorBrush(Colors.Transparent);
        SolidColorBrush InvalidColor = new SolidColorBrush(Colors.Gold);
        SolidColorBrush SuccessfulColor = new SolidColorBrush(Colors.LightGreen);
        /// <summary>
        /// Failed maps to red so it stands apart from Successful.
        /// </summary>
        SolidColorBrush FailedColor = new SolidColorBrush(Colors.Red);

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is AtomStatus status)
            {
                if (status == AtomStatus.None)
                    return NoneColor;
                else if (status == AtomStatus.Invalid)
                    return InvalidColor;
                else if (status == AtomStatus.Succeessful)
                    return SuccessfulColor;
                else if (status == AtomStatus.Failed)
                    return FailedColor;
            }
            return Binding.DoNothing;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
