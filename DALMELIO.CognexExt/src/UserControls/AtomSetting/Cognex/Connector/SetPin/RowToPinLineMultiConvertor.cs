/*
 * Multi-binding converter that places a pin on the screen. It maps the pin's centre through the
 * row's linear transform and returns the X or Y of the mapped point, as the converter parameter
 * selects. ConvertBack throws, so the binding must be one-way.
 */
using Cognex.VisionPro;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.CognexExt.ViewModels.AtomSetting.Connector.SetPin;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    public class RowToPinLineMultiConvertor : IMultiValueConverter
    {
        public static RowToPinLineMultiConvertor Instance { get; } = new RowToPinLineMultiConvertor();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any unset input yields boxed int 0, not a double, and so do wrong-typed inputs
            // below.
            if ((DependencyProperty.UnsetValue.Equals(values[0])) ||
                (DependencyProperty.UnsetValue.Equals(values[1])))
            {
                return 0;
            }

            if (values[0] is not PinRectViewModel rVM) return 0;
            if (values[1] is not CogTransform2DLinear rvMat) return 0;

            // The parameter must be a string: any text containing "X" returns the mapped x, and
            // any other text the mapped y.
            string axis = parameter as string;
            rvMat.MapPoint(rVM.CenterX, rVM.CenterY, out double xTemp, out double yTemp);

            return axis.Contains("X") ? xTemp : yTemp;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
