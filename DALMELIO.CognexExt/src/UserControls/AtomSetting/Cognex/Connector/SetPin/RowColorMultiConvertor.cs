/*
 * One-way converter from a selection flag to a brush: true gives the selected brush and false the
 * OK brush. The brushes are built once in the static constructor and frozen. Frozen brushes are
 * immutable and can be shared by every binding and thread. An unset input returns
 * Binding.DoNothing.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace DALMELIO.CognexExt.UserControls.AtomSetting.Cognex.Connector.SetPin
{
    public class RowColorMultiConvertor : IValueConverter
    {
        private static Brush SelectedBrush;
        private static Brush NGBrush;
        private static Brush OKBrush;
        /// <summary>
        /// Runs once, before the static Instance or the brushes are first used, so the brushes
        /// exist before any Convert call.
        /// </summary>
        static RowColorMultiConvertor()
        {
            BrushConverter bc = new BrushConverter();
            SelectedBrush = (Brush)bc.ConvertFromString("#0000ff");
            SelectedBrush.Freeze();

            OKBrush = (Brush)bc.ConvertFromString("#0bff5c");
            OKBrush.Freeze();
            NGBrush = (Brush)bc.ConvertFromString("#ff1515");
            NGBrush.Freeze();
        }

        public static RowColorMultiConvertor Instance { get; } = new RowColorMultiConvertor();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value)) return Binding.DoNothing;

            // The value must be a boxed bool; a null value throws at the unboxing cast.
            return (bool)value ? SelectedBrush : OKBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
