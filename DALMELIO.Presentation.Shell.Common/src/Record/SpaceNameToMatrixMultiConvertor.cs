/*
 * Multi-value converter that turns a space name and an IVPImage into a WPF Matrix mapping that
 * space to image pixels. Any missing, unset or unusable input yields Binding.DoNothing, so the
 * bound target keeps its current value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using DALMELIO.Core;

namespace DALMELIO.Presentation.Shell.Common.Record
{
    internal class SpaceNameToMatrixMultiConvertor : IMultiValueConverter
    {
        public static SpaceNameToMatrixMultiConvertor Instance { get; } = new SpaceNameToMatrixMultiConvertor();
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly two values, in the order space name, then image.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }
            if (DependencyProperty.UnsetValue.Equals(values[0])
                || DependencyProperty.UnsetValue.Equals(values[1])
                || values[0] == null
                || values[1] == null)
            {
                return Binding.DoNothing;
            }

            string spaceName = values[0]! as string;
            IVPImage? image = values[1] as IVPImage;
            try
            {
                // 工作空间名称可能不在定义的范围内
                if (image.ContainsSpace(spaceName))
                {
                    // The 2D affine terms of the space-to-"Pixel" transform are copied in the
                    // Matrix constructor's M11, M12, M21, M22, OffsetX, OffsetY order.
                    Core.Geometry.VPTransform transform = image.GetTransform(spaceName, "Pixel");
                    return new Matrix(transform.M11, transform.M12, transform.M21, transform.M22, transform.OffsetX, transform.OffsetY);
                }
                else
                {
                    return Binding.DoNothing;
                }

            }
            catch
            {
                // Any exception is swallowed and treated as no result, including the one raised
                // when values[1] is not an IVPImage and image is null.
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Conversion works one way only: converting back leaves both sources unchanged.
            return new object[] { Binding.DoNothing, Binding.DoNothing };
        }
    }
}
