/*
 * Shows an element only for the snap modes named in its binding parameter, so one element can list
 * several modes in a single string.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows;
using DALMELIO.Services.Zalnovio.Procedure.Atoms.ImageAcq;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
    internal class SnapModeToVisibilityConvertor : IValueConverter
    {
        private static readonly SnapModeToVisibilityConvertor _instance = new SnapModeToVisibilityConvertor();

        public static SnapModeToVisibilityConvertor Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            // A case-insensitive substring test makes the element visible when the lowercased mode
            // name occurs anywhere in the lowercased parameter; otherwise it is collapsed.
            if ((parameter as string).ToLower().Contains(((SnapMode)value).ToString().ToLower()))
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Visibility is never written back to the mode.
            return Binding.DoNothing;
        }
    }
}
