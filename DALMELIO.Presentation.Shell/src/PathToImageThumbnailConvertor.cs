/*
 * Turns an image file path into a thumbnail ImageSource for binding. It loads the file through the
 * image service, scales it to fit a 300 by 180 box and caches the result by path. The shared
 * Instance keeps one cache for every binding that uses it. Blank, missing or failing paths leave
 * the target unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DALMELIO.Models.Base.Specific;
using DALMELIO.Core;

namespace DALMELIO.Presentation.Shell.UserControls
{
    internal class PathToImageThumbnailConvertor : IValueConverter
    {
        /// <summary>
        /// The cache is keyed by the exact path string, so the same file written as a different
        /// path string is loaded again.
        /// </summary>
        private Dictionary<string, ImageSource> _cachedImages;

        public PathToImageThumbnailConvertor()
        {
            _cachedImages = new Dictionary<string, ImageSource>();
        }
        private static PathToImageThumbnailConvertor instance = new PathToImageThumbnailConvertor();
        public static PathToImageThumbnailConvertor Instance
        {
            get { return instance; }
        }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value) || string.IsNullOrWhiteSpace(value as string))
            {
                return Binding.DoNothing;
            }

            string filePath = value as string;

            if (!File.Exists(filePath))
            {
                return Binding.DoNothing;
            }

            try
            {
                ImageSource image;
                // A cached null counts as a miss, although only non-null images are ever stored.
                if (!_cachedImages.TryGetValue(filePath, out image) || image == null)
                {
                    IImageService imageService = ServiceManager.Instance.GetService<IImageService>();
                    IBitmap bitmap = imageService.LoadBitmapFromFile(filePath, true);

                    int width, height;
                    this.CalcScale(bitmap, out width, out height);

                    var thumbimage = bitmap.GetThumbnailImage(width, height);

                    var imageSource =  imageService.BitmapToWriteableBitmap(thumbimage);
                    // Freezing makes the bitmap read-only, so one cached instance can be shared
                    // across bindings and threads.
                    imageSource.Freeze();
                    image = imageSource.Control as ImageSource;
                    if (image != null)
                    {
                        _cachedImages[filePath] = image;
                    }
                }
                if (image != null)
                {
                    return image;
                }
            }
            catch { }

            // Errors while loading or converting are swallowed by the catch above and end here.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        #endregion
        /// <summary>
        /// Fits the image inside 300 by 180 and keeps its aspect ratio. For 600x200, the width
        /// ratio of 0.5 gives a height of 100, which is within 180, so the result is 300x100. For
        /// 600x400, the height would be 200, which exceeds 180, so the height becomes 180 and the
        /// width 600*0.45=270.
        /// </summary>
        private void CalcScale(IBitmap image, out int width, out int height)
        {
            // A null bitmap yields a size of 0 by 0.
            width = height = 0;
            if (image == null)
            {
                return;
            }

            var w_ratio = 300f / image.Width;
            var h_ratio = 180f / image.Height;

            if (180f >= image.Height * w_ratio)
            {
                width = 300;
                height = (int)(image.Height * w_ratio);
            }
            else
            {
                height = 180;
                width = (int)(image.Width * h_ratio);
            }
        }
    }
}
