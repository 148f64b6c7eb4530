/*
 * Multi-binding converter that colours a pin rectangle from two bound values: its PinResult and a
 * selected flag. The four brushes are built once in the static constructor and shared by every
 * call.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DALMELIO.Models.Base.Specific.DLSetPin;
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.Connector.DLSetPin
{
    using Brushes = System.Windows.Media.Brushes;
    public class PinRectColorMultiConvertor : IMultiValueConverter
    {
        /// <summary>
        /// Shared instance, so XAML can reference the converter without declaring its own.
        /// </summary>
        public static PinRectColorMultiConvertor Instance { get; } = new PinRectColorMultiConvertor();
        private static Brush SelectedBrush;
        private static Brush OKBrush;
        private static Brush NGBrush;
        private static Brush NotFoundBrush;
        static PinRectColorMultiConvertor()
        {
            // Each brush is frozen after it is created, which makes it unmodifiable and usable
            // from any thread. Without freezing, the static brushes would be tied to the thread
            // that first ran this constructor.
            BrushConverter bc = new BrushConverter();

            SelectedBrush = (Brush)bc.ConvertFromString("#0000ff");
            SelectedBrush.Freeze();
            OKBrush = (Brush)bc.ConvertFromString("#0bff5c");
            OKBrush.Freeze();
            NGBrush = (Brush)bc.ConvertFromString("#ff1515");
            NGBrush.Freeze();
            NotFoundBrush = Brushes.Orange;
            NotFoundBrush.Freeze();
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Either binding may still be unresolved; Binding.DoNothing keeps the target's current
            // brush until both values arrive.
            if (DependencyProperty.UnsetValue.Equals(values[0])||DependencyProperty.UnsetValue.Equals(values[1]))
            {
                return Binding.DoNothing;
            }
            PinResult result = (PinResult)values[0];
            // Selection takes precedence over the result, so a selected NG pin is drawn with
            // SelectedBrush, not NGBrush.
            if ((bool)values[1])
            {
                return SelectedBrush;
            }

            if (result == PinResult.NG)
            {
                return NGBrush;
            }
            else if (result == PinResult.NotFound)
            {
                return NotFoundBrush;
            }
            else
            {
                // Any result other than NG or NotFound gets OKBrush.
                return OKBrush;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
