/*
 * Converts between a ToolBlockRecordMode value and the checked state of a toggle control, with the
 * converter parameter naming the enum member that control stands for.
 */
using Cognex.VisionPro;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DALMELIO.CognexExt.Models.Atoms;
using DALMELIO.CognexExt.ViewModels.AtomSetting;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex
{ 
    internal class RecordModeToIsCheckedConvertor : IValueConverter
    {
        /// <summary>
        /// Shared instance so XAML can reference the converter without declaring its own resource.
        /// </summary>
        public static RecordModeToIsCheckedConvertor Instance { get; } = new RecordModeToIsCheckedConvertor();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unset or null source gives Binding.DoNothing, so the target keeps its current
            // state.
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
            {
                return Binding.DoNothing;
            }
            ToolBlockRecordMode record = (ToolBlockRecordMode)value;
            string s = (string)parameter;
            // The match is by name: the control is checked exactly when the mode's ToString()
            // equals the parameter string.
            return record.ToString() == s;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
            {
                return Binding.DoNothing;
            }
            bool b = (bool)value;
            string s = (string)parameter;
            // Only a checked state writes back, parsing the parameter as a member name; unchecking
            // does nothing, so the control that became checked sets the mode.
            if (b)
            {
                return Enum.Parse(typeof(ToolBlockRecordMode), s);
            }
            else
            {
                return Binding.DoNothing;
            }
        }
    }

}
