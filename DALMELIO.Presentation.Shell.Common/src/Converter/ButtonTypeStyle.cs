using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using DALMELIO.Presentation.ViewModels.HMI.Basic;

namespace DALMELIO.Presentation.Shell.Common.Converter
{
    /// <summary>
    /// Tells how an HMI button is drawn: as an image when its setting names an image, else as text.
    /// </summary>
    public class ButtonTypeStyle : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetRunType(value as HMIButtonViewModel);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public static RunType GetRunType(HMIButtonViewModel button)
        {
            return string.IsNullOrEmpty(button?.Setting?.ImagePath?.CustomValue) ? RunType.Text : RunType.Img;
        }
    }
}
