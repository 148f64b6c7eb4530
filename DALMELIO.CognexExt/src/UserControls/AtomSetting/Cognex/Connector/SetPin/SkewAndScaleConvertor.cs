/*
 * Converts an angle in degrees into transform values, as the parameter selects. Inside (-90, 90],
 * "SkewX" returns the negated angle and "ScaleY" returns 1. Outside that range, "SkewX" returns
 * the angle unchanged and "ScaleY" returns -1.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    public class SkewAndScaleConvertor : IValueConverter
    {
        public static SkewAndScaleConvertor Instance { get; } = new SkewAndScaleConvertor();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value)) return Binding.DoNothing;
            double angle = (double)value;

             // Example: 45 gives SkewX -45 and ScaleY 1; 120 gives SkewX 120 and ScaleY -1. Any
             // other parameter returns Binding.DoNothing.
             switch(parameter as string)
            {
                case "SkewX":
                    if (angle > -90 && angle <= 90) return -angle;
                    else break;
                case "ScaleY":
                    if (angle > -90 && angle <= 90) return 1.0;
                    else return -1.0;
                default: return Binding.DoNothing;
            }
            return angle;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
