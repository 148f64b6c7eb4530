using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DALMELIO.Algorithm.ViewModels.PixelMap;
using DALMELIO.Core.Geometry;

namespace DALMELIO.Algorithm.UserControls.PixelMap
{
    /// <summary>
    /// Expects values: the points, then the X maximum and Y maximum as doubles (or one point's
    /// source and target grey values before them, for its marker); returns null when these do not
    /// match.
    /// </summary>
    public class PointsToPointCollectionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length >= 3 && values[0] is IEnumerable<PixelMapDataViewModel> && values[1] is double && values[2] is double)
            {
                var vmValues = values[0] as IEnumerable<PixelMapDataViewModel>;

                var pixelValueXMax = (double)values[1];
                var pixelValueYMax = (double)values[2];

                // Canvas size 350 by 180 is fixed here, so the XAML canvas must share that size.
                return new PointCollection(vmValues
                    .Select(p => MapToCanvas(p.SourceGreyValue, p.TargetGreyValue, pixelValueXMax,pixelValueYMax, 350, 180)));
            }
            else if (values.Length >= 3 && values[0] is IEnumerable<VPPoint> && values[1] is double && values[2] is double)
            {
                var vmValues = values[0] as IEnumerable<VPPoint>;

                var pixelValueXMax = (double)values[1];
                var pixelValueYMax = (double)values[2];

                return new PointCollection(vmValues
                    .Select(p => MapToCanvas((int)p.X, (int)p.Y, pixelValueXMax, pixelValueYMax, 350, 180)));
            }
            else if (values.Length >= 4 && values[0] is ushort source && values[1] is ushort target && values[2] is double xMax && values[3] is double yMax)
            {
                // One point (its source and target grey values, then the maxima): the margin that
                // centres its 6 by 6 marker on the curve's point.
                var point = MapToCanvas(source, target, xMax, yMax, 350, 180);
                return new Thickness(point.X - 3, point.Y - 3, 0, 0);
            }
            return null;
        }

        /// <summary>
        /// Example: X 128, xMax 255, width 350 gives about 175.7; Y 255, yMax 255 gives 0, the top.
        /// A zero max yields infinity or NaN.
        /// </summary>
        public Point MapToCanvas(int X, int Y, double xMax, double yMax, double canvasWidth = 350, double canvasHeight = 180)
        {
            double x = X / xMax * canvasWidth;
            double y = canvasHeight - (Y / yMax * canvasHeight); // 由于Canvas的Y轴方向与数学坐标系相反

            return new Point(x, y);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
