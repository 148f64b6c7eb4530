using System;
using System.Windows.Data;
using DALMELIO.Presentation.Controls;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.Presentation.Shell.UserControls.Preview
{
    /// <summary>
    /// Maps the view model ZoomMode to the control's ZoomControlModes and back, where Fill (fitted
    /// to the view) pairs with Fit.
    /// </summary>
    public class ZoomModeToZoomControlModesConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An unset value or a value of the wrong type leaves the target unchanged rather than
            // forcing a default.
            if (value == System.Windows.DependencyProperty.UnsetValue || !(value is ZoomMode))
            {
                return Binding.DoNothing;
            }

            switch((ZoomMode)value)
            {
                case ZoomMode.Original:
                    return ZoomControlModes.Normal;
                case ZoomMode.Fill:
                    return ZoomControlModes.Fit;
                // Any unlisted mode falls back to Fit, the same result as Fill.
                default:
                    return ZoomControlModes.Fit;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == System.Windows.DependencyProperty.UnsetValue || !(value is ZoomControlModes))
            {
                return Binding.DoNothing;
            }

            switch ((ZoomControlModes)value)
            {
                case ZoomControlModes.Normal:
                    return ZoomMode.Original;
                case ZoomControlModes.Fit:
                    return ZoomMode.Fill;
                // Filling the view also comes back as Fill, so a round trip never yields an
                // unknown zoom mode.
                default:
                    return ZoomMode.Fill;
            }
        }
    }
}
