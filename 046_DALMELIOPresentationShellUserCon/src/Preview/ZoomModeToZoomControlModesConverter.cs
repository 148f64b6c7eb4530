using System;
using System.Windows.Data;
using DALMELIO.Presentation.Controls;
using DALMELIO.Presentation.ViewModels;

namespace DALMELIO.Presentation.Shell.UserControls.Preview
{
    /// <summary>
    /// Maps the view model ZoomMode to the control's ZoomControlModes and back, where FitToParent
    /// pairs with FitToSize.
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
                case ZoomMode.FillAll:
                    return ZoomControlModes.FillAll;
                case ZoomMode.OriginalSize:
                    return ZoomControlModes.OriginalSize;
                case ZoomMode.FitToParent:
                    return ZoomControlModes.FitToSize;
                // Any unlisted mode falls back to FitToSize, the same result as FitToParent.
                default:
                    return ZoomControlModes.FitToSize;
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
                case ZoomControlModes.FillAll:
                    return ZoomMode.FillAll;
                case ZoomControlModes.OriginalSize:
                    return ZoomMode.OriginalSize;
                case ZoomControlModes.FitToSize:
                    return ZoomMode.FitToParent;
                // Any unlisted control mode comes back as FitToParent, so a round trip never
                // yields an unknown zoom mode.
                default:
                    return ZoomMode.FitToParent;
            }
        }
    }
}
