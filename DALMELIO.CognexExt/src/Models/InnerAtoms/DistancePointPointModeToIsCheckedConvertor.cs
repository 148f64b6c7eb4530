/*
 * Links one DistancePointPointMode property to several checkable controls, one per mode, each
 * naming its mode in ConverterParameter. Convert compares the mode's name with the parameter
 * ignoring case: mode XY with parameter "xy" gives true, and with "x" gives false. ConvertBack
 * writes a mode only when a control becomes checked; unchecking returns DoNothing, so the control
 * that gets checked next sets the new value.
 */
using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using System;
using System.Windows;
using System.Windows.Data;

namespace DALMELIO.CognexExt.Models.InnerAtoms
{
    /// <summary>
    ///  DistancePointPoint:输入点坐标(X，Y)距离混合模式查询
    /// </summary>
    class DistancePointPointModeToIsCheckedConvertor : IValueConverter
    {
        /// <summary>
        /// The converter holds no state, so one instance can serve every binding.
        /// </summary>
        public static DistancePointPointModeToIsCheckedConvertor Instance { get; } = new DistancePointPointModeToIsCheckedConvertor();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns DoNothing while the source is unresolved or no parameter is given, instead
            // of unchecking the control.
            if (DependencyProperty.UnsetValue.Equals(value) || value == null || parameter == null)
            {
                return Binding.DoNothing;
            }
            var mode = (DistancePointPointMode)value;
            // Lowercasing both sides lets "XY", "Xy" and "xy" all match the XY member.
            var param = (parameter as string).ToLower();
            if (mode.ToString().ToLower() == param)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null || parameter == null)
            {
                return Binding.DoNothing;
            }
            bool isChecked = (bool)value;
            var param = (parameter as string).ToLower();
            if (isChecked)
            {
                switch (param)
                {
                    case "x":
                        return DistancePointPointMode.X;
                    case "y":
                        return DistancePointPointMode.Y;
                    case "xy":
                        return DistancePointPointMode.XY;
                    default:
                        // A parameter other than x, y or xy leaves the source mode unchanged.
                        return Binding.DoNothing;
                }
            }
            // An unchecked control writes nothing back, so the mode chosen by the newly checked
            // control is not overwritten.
            return Binding.DoNothing;
        }
    }
}
