using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core.DataTypes;

namespace DALMELIO.Presentation.Shell.UserControls.DiagramDesigner
{
    /// <summary>
    /// A point of the canvas (an end of a connector: the anchor of its atom) in the space of an
    /// item that the canvas places at its Left and Top: the values are the point, Left and Top.
    /// </summary>
    public class CanvasPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is DPoint point && values[1] is double left && values[2] is double top)
            {
                return new Point(point.X - left, point.Y - top);
            }
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
