/*
 * Drives a pair of radio buttons from a CalibTargetMode, with "checkerboard" or "custom" as the
 * parameter in any letter case. ConvertBack writes a mode only for the button that becomes
 * checked. When a button is unchecked it returns DoNothing, so the newly checked button alone sets
 * the mode.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core.HandEye;

public class CalibTargetModeToIsCheckedConvertor : IValueConverter
{
    public static CalibTargetModeToIsCheckedConvertor Instance { get; } = new CalibTargetModeToIsCheckedConvertor();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value))
        {
            return Binding.DoNothing;
        }

        CalibTargetMode targetMode = (CalibTargetMode)value;
        // The parameter must be a non-null string, because calling ToLower on null throws.
        string param = (parameter as string).ToLower();
        
        if (targetMode == CalibTargetMode.CheckerBoard && param == "checkerboard")
        {
            return true;
        }
        else if (targetMode == CalibTargetMode.CustomGraphic && param == "custom")
        {
            return true;
        }
        // Any other mode, or a parameter other than the two names, leaves the button unchecked.
        return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        bool isChecked = (bool)value;
        string param = (parameter as string).ToLower();
        
        if (isChecked && param == "checkerboard")
        {
            return CalibTargetMode.CheckerBoard;
        }
        else if (isChecked && param == "custom")
        {
            return CalibTargetMode.CustomGraphic;
        }
        // An unchecked button, or an unknown parameter, leaves the source unchanged.
        return Binding.DoNothing;
    }
}
