/*
 * Shows an element only when the bound enum's lowercased name equals the lowercased parameter.
 * Otherwise the element is Collapsed, so it takes no layout space. ConvertBack expects a bool, as
 * if the target were a check state, and maps true to a mode.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core.HandEye;

internal class CommandSourceModeToVisibilityConvertor : IValueConverter
{
    public static CommandSourceModeToVisibilityConvertor Instance { get; set; } = new CommandSourceModeToVisibilityConvertor();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value) || value == null)
        {
            return Binding.DoNothing;
        }

        // The comparison uses the full enum name, so TcpClient needs the parameter "tcpclient".
        return value.ToString().ToLower() == (parameter as string).ToLower() ? Visibility.Visible : Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value) || value == null)
        {
            return Binding.DoNothing;
        }

        if ((bool)value)
        {
            // Only the exact parameter "tcp" maps to TcpClient here; every other parameter,
            // "tcpclient" included, maps to XYUPH.
            if (parameter.ToString().ToLower() == "tcp")
            {
                return CommandSourceMode.TcpClient;
            }
            else
            {
                return CommandSourceMode.XYUPH;
            }
        }
        return Binding.DoNothing;
    }
}
