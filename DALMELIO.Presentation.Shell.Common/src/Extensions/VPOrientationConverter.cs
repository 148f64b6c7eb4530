/*
 * Maps the model's VPOrientationEnum to the WPF Orientation used by panels, and maps it back
 * again. Only Horizontal and Vertical are mapped in each direction. Any other value returns
 * Binding.DoNothing, so the other side of the binding is left as it is. The markup extension reads
 * Instance, and that getter builds a new converter on every read, so each XAML use gets its own
 * object.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.Shell.Common.Extensions
{
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class VPOrientationConverterExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return VPOrientationConverter.Instance;
        }
    }

    public class VPOrientationConverter : IValueConverter
    {
        public static VPOrientationConverter Instance
        {
            get
            {
                // Each read makes a new object; unlike the other converters here, no single
                // instance is kept.
                return new VPOrientationConverter();
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if(value is VPOrientationEnum em)
            {
                switch(em)
                {
                    case VPOrientationEnum.Horizontal:
                        return Orientation.Horizontal;
                    case VPOrientationEnum.Vertical:
                        return Orientation.Vertical;
                }
            }

            // Binding.DoNothing leaves the target unchanged for null, non-enum values and any case
            // not matched above.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Orientation v)
            {
                switch (v)
                {
                    case Orientation.Horizontal:
                        return VPOrientationEnum.Horizontal;
                    case Orientation.Vertical:
                        return VPOrientationEnum.Vertical;
                }
            }

            // In the same way, an unmatched value leaves the source property unchanged.
            return Binding.DoNothing;
        }
    }
}
