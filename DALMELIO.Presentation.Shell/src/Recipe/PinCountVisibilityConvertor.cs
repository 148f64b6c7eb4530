/*
 * Converter that shows a pin-count element only when the bound value is a Type that implements or
 * derives from IConnectorData, and collapses it otherwise.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Models.Base.Specific.Procedure;

namespace DALMELIO.Presentation.Shell.UserControls.Recipe
{
    class PinCountVisibilityConvertor : IValueConverter
    {
        public static PinCountVisibilityConvertor Instance { get; } = new PinCountVisibilityConvertor();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
                return Binding.DoNothing;

            // A value that is not a Type becomes null through the as-cast, and
            // IsAssignableFrom(null) returns false, so such values also collapse.
            return typeof(IConnectorData).IsAssignableFrom(value as System.Type) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
