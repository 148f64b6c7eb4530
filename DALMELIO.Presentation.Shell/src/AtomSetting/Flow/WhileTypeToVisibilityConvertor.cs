/*
 * Maps a WhileTypeEnum value to Visibility, showing an element only when the converter parameter
 * mentions the current value; it is one-way, since ConvertBack never updates the source.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Flow;
internal class WhileTypeToVisibilityConvertor : IValueConverter
{
    private static readonly WhileTypeToVisibilityConvertor _instance = new();

    public static WhileTypeToVisibilityConvertor Instance
        => _instance;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value))
            return Binding.DoNothing;

        // This is a substring test on lowercased text, so one parameter can list several names and
        // show the element for each of them.
        if ((parameter as string).ToLower().Contains(((WhileTypeEnum)value).ToString().ToLower()))
            return Visibility.Visible;

        return Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}
