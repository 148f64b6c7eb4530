/*
 * Converts between the view model's ZoomMode and the zoom control's ZoomControlModes for a two-way
 * binding. Null, unset or wrongly typed input returns Binding.DoNothing, which leaves the target
 * unchanged.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Presentation.Controls;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    public class ZoomModeConvertor : IValueConverter
    {
        /// <summary>
        /// Shared instance so bindings can reference one converter without creating their own.
        /// </summary>
        public static ZoomModeConvertor Instance { get; set; } = new ZoomModeConvertor();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
                return Binding.DoNothing;

            if (value is ZoomMode)
            {
                switch ((ZoomMode)value)
                {
                    case ZoomMode.Original: return ZoomControlModes.Normal;
                    // Fill maps to the control's Fit mode; any other value falls back to Normal.
                    case ZoomMode.Fill: return ZoomControlModes.Fit;
                    default: return ZoomControlModes.Normal;
                }
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || value == null)
                return Binding.DoNothing;

            if (value is ZoomControlModes)
            {
                switch ((ZoomControlModes)value)
                {
                    case ZoomControlModes.Normal: return ZoomMode.Original;
                    // Fit and Fill both map back to Fill, so a control set to Fill returns as Fit
                    // after a round trip.
                    case ZoomControlModes.Fit: return ZoomMode.Fill;
                    case ZoomControlModes.Fill: return ZoomMode.Fill;
                    // Any control mode without a case here falls back to Original, so the view
                    // model always gets a defined value.
                    default: return ZoomMode.Original;
                }
            }

            return Binding.DoNothing;
        }
    }
}
