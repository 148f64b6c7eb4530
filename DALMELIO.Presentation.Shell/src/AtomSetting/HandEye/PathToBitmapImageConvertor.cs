/*
 * Converts a path string, taken relative to ServiceManager.RootPath, into a frozen BitmapImage for
 * XAML bindings. Binding is one-way only, because ConvertBack returns Binding.DoNothing.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    internal class PathToBitmapImageConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unset, null, non-string or blank values leave the target unchanged rather than
            // clearing it.
            if ((DependencyProperty.UnsetValue.Equals(value)) || value is null || string.IsNullOrWhiteSpace(value as string))
            {
                return Binding.DoNothing;
            }
            string paramtath = value as string;
            if (paramtath is null) return null;

            // Path.Combine returns paramtath unchanged when it is already rooted, so absolute
            // paths bypass RootPath. GetFullPath then resolves segments such as "..".
            var path = @System.IO.Path.GetFullPath(System.IO.Path.Combine(Core.ServiceManager.RootPath, paramtath));
            var bitmapImage = new BitmapImage(new Uri(path));
            // Freezing makes the image read-only and usable from other threads.
            bitmapImage.Freeze();
            return bitmapImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing; ;
        }

        /// <summary>
        /// Single shared instance; the converter keeps no state.
        /// </summary>
        public static PathToBitmapImageConvertor Instance { get; } = new PathToBitmapImageConvertor();
    }
}
