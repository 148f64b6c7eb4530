using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.Converters
{
    /// <summary>
    /// Turns an operator window tool's setting (a colour text such as "#FF808080", a thickness text or
    /// number) into the type of the property it is bound to, through that type's converter; an empty
    /// setting keeps the property's default. The tools' views look it up as colorConvertor and
    /// parseStringIntoThickness.
    /// </summary>
    public class ParseConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || Equals(value, string.Empty))
            {
                return DependencyProperty.UnsetValue;
            }
            return TypeDescriptor.GetConverter(targetType).ConvertFrom(null, CultureInfo.InvariantCulture, value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
