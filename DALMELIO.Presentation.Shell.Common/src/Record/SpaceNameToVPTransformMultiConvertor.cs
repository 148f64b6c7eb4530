/*
 * Multi-binding converter that turns a space name and an image into the transform from that space
 * to "Pixel", used through the shared Instance.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    internal class SpaceNameToVPTransformMultiConvertor : IMultiValueConverter
    {
        public static SpaceNameToVPTransformMultiConvertor Instance { get; } = new SpaceNameToVPTransformMultiConvertor();

        /// <summary>
        /// Expects values[0] to be the space name and values[1] the image. Any other count, unset
        /// or null input, unknown space, or thrown error yields Binding.DoNothing, so the target
        /// keeps its last value. A second value that is not an IVPImage becomes null, and the
        /// resulting NullReferenceException is caught.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            if (DependencyProperty.UnsetValue.Equals(values[0]) ||
                DependencyProperty.UnsetValue.Equals(values[1]) ||
                values[0] == null ||
                values[1] == null)
            {
                return Binding.DoNothing;
            }

            string spaceName = values[0] as string;
            var image = values[1] as IVPImage;

            try
            {
                //回归到像素层级
                if (image.ContainsSpace(spaceName)) 
                { 
                    return image.GetTransform(spaceName, "Pixel"); 
                }

                return Binding.DoNothing;
            }
            catch
            {
                return Binding.DoNothing;
            }
        }

        /// <summary>
        /// One-way only: both sources receive DoNothing.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
