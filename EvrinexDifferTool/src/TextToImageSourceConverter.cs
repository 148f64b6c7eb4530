/*
 * Maps a text of the form "prefix=A.B.Key" to an image. The part after '=' is split on '.', its
 * last segment is used as an application resource key, and the Source of the Image stored under
 * that key is returned.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DALMELIO.CognexExt.Models.EvrinexCompare;

namespace EvrinexDifferTool
{
    public class TextToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value is string str)
            {
                var names = str.Split('=');
                // Any text without exactly one '=' returns null; for example, "x=Lib.Tools.Blob"
                // looks up "Blob", while "a=b=c" gives null.
                if (names.Length == 2)
                {
                    var key = names[1].Split('.').LastOrDefault();
                    if (key != null && App.Current.Resources.Contains(key))
                    {
                        // The resource must be an Image control, or else this cast throws.
                        Image image = (Image)App.Current.Resources[key];
                        return image.Source;
                    }
                    else
                    {
                        return null;
                    }
                }
                return null;
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
