/*
 * Chooses the fill brush for a pin rectangle from a multi-binding of the pin's result and whether
 * the pin is selected. The brushes are built once in the static constructor, frozen, and shared
 * through the single Instance.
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
    public class PinRectColorMultiConvertor : IMultiValueConverter
    {
        public static PinRectColorMultiConvertor Instance { get; }
        static PinRectColorMultiConvertor()
        {
            Instance = new PinRectColorMultiConvertor();

            var brushConverter = new BrushConverter();

            SelectedBrush = (Brush)brushConverter.ConvertFromString("#0000ff")!;
            // Freezing makes the brush read-only, so the one object can be shared by every bound
            // element.
            SelectedBrush.Freeze();
            OKBrush = (Brush)brushConverter.ConvertFromString("#0bff5c")!;
            OKBrush.Freeze();
            NGBrush = (Brush)brushConverter.ConvertFromString("#ff1515")!;
            NGBrush.Freeze();
            NotFoundBrush = Brushes.Orange;
            NotFoundBrush.Freeze();

        }

        private static Brush SelectedBrush;
        private static Brush OKBrush;
        private static Brush NGBrush;
        private static Brush NotFoundBrush;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // While either binding source is unresolved, DoNothing leaves the target's current
            // brush as it is instead of casting UnsetValue.
            if (ReferenceEquals(DependencyProperty.UnsetValue, values[0]) ||
                ReferenceEquals(DependencyProperty.UnsetValue, values[1]))
            {
                return Binding.DoNothing;
            }

            var pinResult = (PinResult)values[0];
            var isPinSelected = (bool)values[1];

            // Selection outranks the result: values {NG, true} give SelectedBrush and {NG, false}
            // give NGBrush, while any result other than NG or NotFound gets OKBrush.
            if (isPinSelected)
            {
                return SelectedBrush;
            }

            if (pinResult == PinResult.NG)
            {
                return NGBrush;

            }

            if (pinResult == PinResult.NotFound)
            {
                return NotFoundBrush;

            }
            return OKBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; any attempt to convert back throws.
            throw new NotSupportedException();
        }
    }
}
