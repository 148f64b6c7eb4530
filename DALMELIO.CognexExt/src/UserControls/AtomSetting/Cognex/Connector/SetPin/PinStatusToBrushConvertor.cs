/*
 * One-way converter that colours a pin by its PinResult: NotFound is orange, OK green and NG red.
 * Any other enum value is gray. An unset or null input returns Binding.DoNothing, so the target
 * keeps its current brush.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DALMELIO.CognexExt.Models.Atoms.Connector;
using DALMELIO.Models.Base.Specific.DLSetPin;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    internal class PinStatusToBrushConvertor : IValueConverter
    {
        public static PinStatusToBrushConvertor Instance { get; } = new PinStatusToBrushConvertor();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null) return Binding.DoNothing;
            // Unboxing cast: a boxed value of a type that cannot unbox to PinResult throws here.
            PinResult status = (PinResult)value;
            switch (status)
            {
                case PinResult.NotFound: return Brushes.Orange;
                case PinResult.OK: return Brushes.Green;
                case PinResult.NG: return Brushes.Red;
            }
            // Reached by any PinResult value outside the three cases above.
            return Brushes.Gray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
