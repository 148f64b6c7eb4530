/*
 * Drives two radio buttons from a MotionDeviceMode. Convert needs the parameter to equal "RobotXY"
 * or "GantrySeparateAxis" exactly, case included. ConvertBack only needs the parameter to contain
 * one of those names. So a parameter such as "RobotXYButton" can write RobotXY but never shows as
 * checked.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core.HandEye;

public class MotionDeviceModeToIsCheckedConvertor : IValueConverter
{
    public static MotionDeviceModeToIsCheckedConvertor Instance { get; } = new MotionDeviceModeToIsCheckedConvertor();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value))
        {
            return Binding.DoNothing;
        }

        var deviceType = (MotionDeviceMode)value;
        var deviceModeString = parameter as string;

        // && binds tighter than ||, so this tests two separate mode-and-parameter pairs.
        if (deviceType == MotionDeviceMode.RobotXY && deviceModeString == "RobotXY" ||
            deviceType == MotionDeviceMode.GantrySeparateAxis && deviceModeString == "GantrySeparateAxis")
        {
            return true;
        }
        return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // The nullable cast lets an indeterminate (null) check state return DoNothing instead of
        // throwing.
        var isChecked = (bool?)value;
        if (isChecked == null)
        {
            return Binding.DoNothing;
        }

        var deviceMode = parameter as string;
        // RobotXY is tested first, so a parameter containing both names writes RobotXY.
        if (isChecked.Value && deviceMode.Contains("RobotXY"))
        {
            return MotionDeviceMode.RobotXY;
        }
        else if(isChecked.Value && deviceMode.Contains("GantrySeparateAxis"))
        {
            return MotionDeviceMode.GantrySeparateAxis;
        }
        return Binding.DoNothing;
    }
}
