/*
 * One-way value converter that turns a fit result point's quality into a bool, using the binding's
 * ConverterParameter to choose the test. The shared static Instance lets bindings reuse one
 * object.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Algorithm.Wrapper.Tool.FindFit;

namespace DALMELIO.Algorithm.UserControls.FindFit
{
    class ResultPointQualityToBoolConvertor : IValueConverter
    {
        public static ResultPointQualityToBoolConvertor Instance { get; set; } = new ResultPointQualityToBoolConvertor();
        /// <summary>
        /// The parameter is lowercased before it is compared. "valid" is true for any quality
        /// except Invalid, and "inline" is true only for InLine. Any other text gives false. For
        /// example, the parameter "Valid" with InLine gives true, and "inline" with a non-InLine
        /// quality gives false.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unset or null values leave the target unchanged instead of being cast to the enum.
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
            {
                return Binding.DoNothing;
            }

            string selectStr = parameter as string;
            ResultPointQuality resultPoint = (ResultPointQuality)value;
            return (selectStr.ToLower() == "valid") && (resultPoint != ResultPointQuality.Invalid) || 
                    (selectStr.ToLower() == "inline") && (resultPoint == ResultPointQuality.InLine);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Changes made in the view never write back to the source.
            return Binding.DoNothing;
        }
    }
}
