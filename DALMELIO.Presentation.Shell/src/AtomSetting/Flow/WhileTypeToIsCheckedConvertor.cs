/*
 * Converts a WhileTypeEnum value into a checked flag and back, so that each option control bound
 * through the shared Instance is checked only when its string parameter names the current value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Flow;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Flow;
internal class WhileTypeToIsCheckedConvertor : IValueConverter
{
    private static readonly WhileTypeToIsCheckedConvertor _instance = new();

    public static WhileTypeToIsCheckedConvertor Instance
        => _instance;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value))
            return Binding.DoNothing;

        // Both sides are lowercased, so the parameter may use any casing.
        if ((parameter as string).ToLower() == ((WhileTypeEnum)value).ToString().ToLower())
            return true;

        return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value))
            return Binding.DoNothing;

        var parameterStr = parameter as string;
        // Only a true value writes back, by parsing the parameter as an enum name, which is
        // case-sensitive here; unchecking leaves the source unchanged.
        if ((bool)value)
            return (WhileTypeEnum)Enum.Parse(typeof(WhileTypeEnum), parameterStr);

        return Binding.DoNothing;
    }
}
