/*
 * Turns a bound width and height plus a "direction_factor" string into a Thickness whose negative
 * sides enlarge a thumb past its layout box. Convert checks the value count and nulls, parses the
 * parameter, then tests the direction against nine fixed names in turn and returns the first
 * match. The converter holds no state, so the single Instance can serve every binding.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Binding = System.Windows.Data.Binding;

namespace DALMELIO.Presentation.Shell.Common.Graphic.ROIs
{
    /// <summary>
    /// Builds negative margins so a thumb grows outward from the chosen side by its own size times
    /// a factor.
    /// </summary>
    internal class ThumbMarginMultiConvertor : IMultiValueConverter
    {
        public static ThumbMarginMultiConvertor Instance { get; } = new ThumbMarginMultiConvertor();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The MultiBinding must supply exactly two values, width first and height second; any
            // other count leaves the target unchanged.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            // UnsetValue appears when a source binding cannot produce a value; either missing
            // input skips the update.
            if (DependencyProperty.UnsetValue.Equals(values[0]) || values[0] == null ||
                DependencyProperty.UnsetValue.Equals(values[1]) || values[1] == null)
            {
                return Binding.DoNothing;
            }

            double width = (double)values[0]; //按钮自身的宽
            double height = (double)values[1]; //按钮的高
            // Parameter form is "direction_factor", case-insensitive, e.g. "LeftTop_0.5" with
            // width 10, height 8 gives Thickness(-5,-4,0,0); a missing underscore throws
            // IndexOutOfRangeException.
            string[] strs = ((string)parameter).ToLower().Split('_');
            string posStr = strs[0]; //方向
            double constantValue = double.Parse(strs[1], CultureInfo.InvariantCulture); //倍数         
            //默认居中扩展
            if (posStr == "all")
            {
                // With width 10, height 8 and factor 0.5 this gives Thickness(-5,-4,-5,-4), so the
                // thumb grows by 10 across and 8 down, centred on its old box.
                return new Thickness(-width * constantValue, -height * constantValue, -width * constantValue,
                    -height * constantValue);
            }

            if (posStr == "lefttop")
            {
                return new Thickness(-width * constantValue, -height * constantValue, 0, 0);
            }

            if (posStr == "righttop")
            {
                // Thickness order is left, top, right, bottom, so each corner case sets only the
                // two sides it names.
                return new Thickness(0, -height * constantValue, -width * constantValue, 0);
            }

            if (posStr == "leftbottom")
            {
                return new Thickness(-width * constantValue, 0, 0, -height * constantValue);
            }

            if (posStr == "rightbottom")
            {
                return new Thickness(0, 0, -width * constantValue, -height * constantValue);
            }

            if (posStr == "left")
            {
                // Single-side cases use only the dimension along that side's axis: width for left
                // and right, height for top and bottom.
                return new Thickness(-width * constantValue, 0, 0, 0);
            }

            if (posStr == "right")
            {
                return new Thickness(0, 0, -width * constantValue, 0);
            }

            if (posStr == "top")
            {
                return new Thickness(0, -height * constantValue, 0, 0);
            }

            if (posStr == "bottom")
            {
                return new Thickness(0, 0, 0, -height * constantValue);
            }

            // Unknown directions leave the target unchanged.
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Both sources get DoNothing, so margin changes never flow back into width or height.
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
