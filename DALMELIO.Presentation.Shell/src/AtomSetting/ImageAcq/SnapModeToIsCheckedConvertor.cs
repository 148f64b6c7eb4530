/*
 * Binds radio-style toggles to a snap mode. Each toggle's parameter names one mode, and the toggle
 * is checked when the bound mode matches that name ignoring case. Checking it writes that mode
 * back.
 */
using System;
using System.Windows.Data;
using System.Windows;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    internal class SnapModeToIsCheckedConvertor : IValueConverter
    {
        private static readonly SnapModeToIsCheckedConvertor _instance = new SnapModeToIsCheckedConvertor();

        public static SnapModeToIsCheckedConvertor Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            if ((parameter as string).ToLower() == ((SnapMode)value).ToString().ToLower())
            {
                return true;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            string mode = parameter as string;
            // Unchecking writes nothing, so only the newly checked toggle updates the source.
            // Enum.Parse is case-sensitive here, so the parameter must match the enum name's case
            // for conversion back.
            if ((bool)value)
            {
                return (SnapMode)Enum.Parse(typeof(SnapMode), mode);
            }
            else
            {
                return Binding.DoNothing;
            }
        }
    }
}
