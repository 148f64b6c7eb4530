/*
 * Maps a BaseLineMode value to the checked state of two checkable controls told apart by a
 * converter parameter of "x" or "y", and maps a checked control back to its mode. Convert gives
 * true only when the parameter (any case) matches the current mode. ConvertBack writes a mode only
 * when a control becomes checked.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.CognexExt.Models.Atoms.Connector;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector
{
    class BaseLineModeToIsCheckedConvertor : IValueConverter
    {
        public BaseLineModeToIsCheckedConvertor() { }

        public static BaseLineModeToIsCheckedConvertor Instance { get; } = new BaseLineModeToIsCheckedConvertor();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
                return Binding.DoNothing;
            string param = parameter as string;
            BaseLineMode inspectionMode = (BaseLineMode)value;
            // Parameter matching ignores case, so "X" with AsAxisX gives true, while "y" with
            // AsAxisX gives false.
            if (param.ToLower() == "x" && inspectionMode == BaseLineMode.AsAxisX || param.ToLower() == "y" && inspectionMode == BaseLineMode.AsAxisY)
            {
                return true;
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
                return Binding.DoNothing;
            string param = parameter as string;
            // An unchecked control writes nothing back. Otherwise the control being cleared would
            // overwrite the mode just set by the one being checked.
            if ((bool)value == false)
                return Binding.DoNothing;
            // Any parameter other than "x" (any case) falls through to AsAxisY.
            if (param.ToLower() == "x")
            {
                return BaseLineMode.AsAxisX;
            }
            else
            {
                return BaseLineMode.AsAxisY;

            }
        }
    }
}
