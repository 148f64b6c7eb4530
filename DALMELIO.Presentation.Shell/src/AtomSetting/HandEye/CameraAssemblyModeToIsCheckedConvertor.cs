/*
 * Drives radio buttons or check boxes from a CameraAssemblyMode, keyed by a lowercased parameter.
 * Some parameters name a group of modes: "separate" covers SeparateX and SeparateY, and "custom"
 * covers CustomXY and the three MultiCustom modes. As a result a group button and a specific
 * button can both show checked for one mode. ConvertBack handles only fixed, hand, separatex and
 * separatey. Checking a group button or any custom button writes nothing.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core.HandEye;
public class CameraAssemblyModeToIsCheckedConvertor : IValueConverter
{
    public static CameraAssemblyModeToIsCheckedConvertor Instance { get; } = new CameraAssemblyModeToIsCheckedConvertor();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value))
        {
            return Binding.DoNothing;
        }

        CameraAssemblyMode mode = (CameraAssemblyMode)value;
        // A null parameter throws here, because ToLower is called on it without a check.
        string param = (parameter as string).ToLower();
        
        if (mode == CameraAssemblyMode.Fixed && param == "fixed")
        {
            return true;
        }
        else if (mode == CameraAssemblyMode.Hand && param == "hand")
        {
            return true;
        }
        else if (mode == CameraAssemblyMode.SeparateX && param == "separate")
        {
            // SeparateX is matched both by the group parameter "separate" and by its own
            // "separatex"; SeparateY is handled the same way below.
            return true;
        }
        else if (mode == CameraAssemblyMode.SeparateX && param == "separatex")
        {
            return true;
        }
        else if (mode == CameraAssemblyMode.SeparateY && param == "separate")
        {
            return true;
        }
        else if (mode == CameraAssemblyMode.SeparateY && param == "separatey")
        {
            return true;
        }
        else if (mode == CameraAssemblyMode.CustomXY && param == "custom")
        {
            // "custom" is the group parameter: it matches CustomXY here and each MultiCustom mode
            // in the next three branches.
            return true;
        }
        else if (mode == CameraAssemblyMode.MultiCustomX && param == "custom")
        {
            return true;
        }
        else if (mode == CameraAssemblyMode.MultiCustomY && param == "custom")
        {
            return true;
        }
        else if (mode == CameraAssemblyMode.MultiCustomXY && param == "custom")
        {
            return true;
        }
        else if ((mode == CameraAssemblyMode.MultiCustomX || mode == CameraAssemblyMode.MultiCustomXY) && param == "customx")
        {
            // MultiCustomXY satisfies both the "customx" and the "customy" branches, so it checks
            // both buttons at once.
            return true;
        }
        else if ((mode == CameraAssemblyMode.MultiCustomY || mode == CameraAssemblyMode.MultiCustomXY) && param == "customy")
        {
            return true;
        }
        // Any mode with a parameter outside these pairs leaves the control unchecked.
        return false;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        bool isChecked = (bool)value;
        // A null value here throws on the bool cast, and a null parameter throws on ToLower.
        string param = (parameter as string).ToLower();
        
        if (isChecked && param == "fixed")
        {
            return CameraAssemblyMode.Fixed;
        }
        else if (isChecked && param == "hand")
        {
            return CameraAssemblyMode.Hand;
        }
        else if (isChecked && param == "separatex")
        {
            return CameraAssemblyMode.SeparateX;
        }
        else if (isChecked && param == "separatey")
        {
            return CameraAssemblyMode.SeparateY;
        }
        // An unchecked control returns DoNothing, as does a checked "separate", "custom",
        // "customx" or "customy" control.
        return Binding.DoNothing;
    }
}
