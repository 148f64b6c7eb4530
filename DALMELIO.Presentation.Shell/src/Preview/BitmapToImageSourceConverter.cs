using System;
using System.Globalization;
using System.Windows.Data;
using DALMELIO.Core;
using DALMELIO.Models.Base.Specific;

namespace DALMELIO.Presentation.Shell.UserControls.Preview
{
    /// <summary>
    /// Shows a bitmap of the platform (IBitmap) as a WPF image: the image service's writeable copy
    /// of it; nothing for no bitmap.
    /// </summary>
    public class BitmapToImageSourceConverter : IValueConverter
    {
        public static BitmapToImageSourceConverter Instance { get; } = new BitmapToImageSourceConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is IBitmap bitmap ? ServiceManager.Instance.GetService<IImageService>().BitmapToWriteableBitmap(bitmap).Control : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
