/*
 * Checks a radio button when the bound enum's name, lowercased, equals the lowercased parameter.
 * For example, TcpClient gives "tcpclient", which matches a "TcpClient" parameter but not "tcp".
 * ConvertBack is the inverse for a checked button and leaves the source alone when a button is
 * unchecked.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core.HandEye;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.HandEye;

internal class CommandSourceModeToIsCheckedConvertor : IValueConverter
{
    /// <summary>
    /// Unlike the sibling convertors, Instance has a public setter, so it can be replaced.
    /// </summary>
    public static CommandSourceModeToIsCheckedConvertor Instance { get; set; } = new CommandSourceModeToIsCheckedConvertor();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value) || value == null)
        {
            return Binding.DoNothing;
        }

        // A null parameter throws on ToLower.
        return value.ToString().ToLower() == (parameter as string).ToLower();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value) || value == null)
        {
            return Binding.DoNothing;
        }

        if ((bool)value)
        {
            // Write-back accepts the full enum name "tcpclient" (or the short "tcp"), matching
            // reading; any other parameter writes XYUPH.
            if (parameter.ToString().ToLower() == "tcp"
                || parameter.ToString().ToLower() == nameof(CommandSourceMode.TcpClient).ToLower())
            {
                return CommandSourceMode.TcpClient;
            }
            else
            {
                return CommandSourceMode.XYUPH;
            }
        }
        // Returning DoNothing on uncheck lets the other checked button alone set the mode.
        return Binding.DoNothing;
    }
}
