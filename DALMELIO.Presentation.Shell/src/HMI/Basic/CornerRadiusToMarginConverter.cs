/*
 * Works out a left and top margin that keep content clear of a rounded corner, from a width,
 * height and corner radius passed in that order. Bindings must supply exactly three doubles; any
 * other count gives a zero margin.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.UserControls.HMI.Basic
{
    /// <summary>
    /// 计算按钮倾斜角度产生的X轴偏移量。
    /// </summary>
    public class CornerRadiusToMarginConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null && values.Length == 3)
            {
                var w = (double)values[0];
                var h = (double)values[1];
                var c = (double)values[2];

                var r = Math.Min(Math.Max(h / 2, c / 2), w);

                var a = Math.Sqrt(r * r * 2);
                // s works out to r(1 − 1/√2) + 2, the axis offset where the corner arc meets the
                // diagonal, plus 2. With w=100, h=40, c=20: r=20, s≈7.86, giving margin (7.86,
                // 7.86, 0, 0).
                var j = a - r + Math.Sqrt(8);

                var s = Math.Sqrt(j * j / 2);
                s = Math.Min(s, Math.Max(h / 2, c / 2));
                return new Thickness(Math.Min(s, c / 2), Math.Min(s, h / 2), 0, 0);
            }

            return new Thickness(0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
