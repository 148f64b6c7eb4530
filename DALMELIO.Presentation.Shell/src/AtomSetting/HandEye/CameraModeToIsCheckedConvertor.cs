/*
 * Drives two radio buttons from a CameraMode by testing whether the parameter contains "Single" or
 * "Multi". The test is a case-sensitive substring match, so a parameter such as "SingleCamera"
 * also matches. ConvertBack writes a mode only for a checked button.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core.HandEye;

public class CameraModeToIsCheckedConvertor : IValueConverter
{
    public static CameraModeToIsCheckedConvertor Instance { get; } = new CameraModeToIsCheckedConvertor();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value))
        {
            return Binding.DoNothing;
        }

        CameraMode cameraMode = (CameraMode)value;
        // The parameter must be a non-null string, because Contains is called on it without a
        // check.
        string param = parameter as string;
        
        if (cameraMode == CameraMode.Single && param.Contains("Single"))
        {
            return true;
        }
        else if (cameraMode == CameraMode.Multi && param.Contains("Multi"))
        {
            return true;
        }

        return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        bool isChecked = (bool)value;
        string param = parameter as string;
        
        // If a parameter contains both words, Single is tested first and wins.
        if (isChecked && param.Contains("Single"))
        {
            return CameraMode.Single;
        }
        else if (isChecked && param.Contains("Multi"))
        {
            return CameraMode.Multi;
        }

        // An unchecked button, or a parameter containing neither word, leaves the source
        // unchanged.
        return Binding.DoNothing;
    }
}
