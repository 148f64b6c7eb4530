/*
 * Binds a PinLabelMode value to a group of radio buttons. Each button passes one mode name as its
 * ConverterParameter. Convert checks the button when the mode's text matches the parameter,
 * ignoring case. ConvertBack writes a mode back only for a checked button, so a button being
 * unchecked leaves the source unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.CognexExt.Models.Atoms.Connector.SetPin;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.Connector.SetPin;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{

    /// <summary>Converter from PinLabelMode to radionButton' isChecked
    /// </summary> 
    class PinLabelModeToIsCheckedConvertor : IValueConverter
    {
        /// <summary>
        /// A single shared instance, so bindings can refer to it statically.
        /// </summary>
        public static PinLabelModeToIsCheckedConvertor Instance { get; } = new PinLabelModeToIsCheckedConvertor();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null) return Binding.DoNothing;
            // Case is ignored on both sides: value HeadTail with parameter "headtail" gives true,
            // and any other mode gives false.
            return (value.ToString().ToLower() == parameter.ToString().ToLower());
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null) return Binding.DoNothing;
            
            bool isChecked = (bool)value;
            var parameterString = (parameter as string).ToLower();

            if (isChecked)
            {
                if (parameterString == PinLabelMode.None.ToString().ToLower()) return PinLabelMode.None;
                if (parameterString == PinLabelMode.HeadTail.ToString().ToLower()) return PinLabelMode.HeadTail;
                if (parameterString == PinLabelMode.All.ToString().ToLower()) return PinLabelMode.All;
            }
            // Unchecked buttons, and parameters that match none of None, HeadTail or All, give
            // DoNothing, so the bound mode keeps its value.
            return Binding.DoNothing;
        }
    }
}
