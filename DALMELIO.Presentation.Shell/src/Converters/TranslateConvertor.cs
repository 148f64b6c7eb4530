using System;
using System.Globalization;
using System.Windows.Data;
using DALMELIO.Infrastructure.Utilities;

namespace DALMELIO.Presentation.Shell.Converters
{
    /// <summary>
    /// Shows a text key in the current language; the operator window tools' views look it up as
    /// TranslateConvertor.
    /// </summary>
    public class TranslateConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string key ? key.Translate(true) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
