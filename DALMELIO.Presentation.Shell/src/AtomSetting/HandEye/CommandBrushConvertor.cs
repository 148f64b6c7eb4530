/*
 * Colours a calibration command: the accent brush when its X text contains "[", otherwise the
 * primary text brush. Both brushes are looked up from application resources when the singleton is
 * created. Application.Current must therefore exist at that point, and FindResource throws if a
 * key is missing.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

internal class CommandBrushConvertor : IValueConverter
{
    /// <summary>
    /// The brush is null if the resource exists but is not a SolidColorBrush.
    /// </summary>
    readonly System.Windows.Media.SolidColorBrush? _accentColor = Application.Current.FindResource("AccentFillColorDefaultBrush") as System.Windows.Media.SolidColorBrush;
    readonly System.Windows.Media.SolidColorBrush? _normalColor = Application.Current.FindResource("TextFillColorPrimaryColorBrush") as System.Windows.Media.SolidColorBrush;

    public static CommandBrushConvertor Instance { get; } = new CommandBrushConvertor();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value) || value == null)
        {
            return Binding.DoNothing;
        }

        // The value must be a CalibCommand with a non-null X: as gives null for any other type,
        // and both cases throw here.
        if ((value as CalibCommand).X.Contains("["))
            return _accentColor;

        return _normalColor;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}
