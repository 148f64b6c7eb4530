/*
 * Two one-way converters turn an InfoType into a glyph string and into a foreground brush for
 * listed problems.
 */
using System;
using System.Windows.Data;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.Shell.UserControls.View
{
    /// <summary>
    /// Error, Success and Warning each map to a fixed glyph string, and any other InfoType gives
    /// Binding.DoNothing so the target keeps its value. The value has to be a boxed InfoType,
    /// because the cast accepts neither null nor another type.
    /// </summary>
    public class InfoTypeToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var infoType = (InfoType)value;
            switch (infoType)
            {
                case InfoType.Error:
                    return "\xF06A";
                case InfoType.Success:
                    return "\xF058";
                case InfoType.Warning:
                    return "\xF071";
                default:
                    return Binding.DoNothing;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }

    /// <summary>
    /// Only Error gets a colour: the brush stored in application resources under
    /// AtomStatusCriticalBrush. Every other type is Transparent. FindResource throws when the key
    /// is missing, and the as cast yields null if that resource is not a SolidColorBrush.
    /// </summary>
    public class InfoTypeToForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var infoType = (InfoType)value;
            switch (infoType)
            {
                case InfoType.Error:
                    return System.Windows.Application.Current.FindResource("AtomStatusCriticalBrush") as System.Windows.Media.SolidColorBrush;
                default:
                    return System.Windows.Media.Brushes.Transparent;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
