/*
 * Builds a tooltip of the form "value (type name)" from a two-input binding, where values[0] is a
 * Type and values[1] is the value shown. The type name comes from the ITypeService that
 * ServiceManager supplies, and the conversion works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Core;
using DALMELIO.Models.Base;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    internal class TypeValueToToolTipMultiConvertor : IMultiValueConverter
    {
        public static TypeValueToToolTipMultiConvertor Instance { get; } = new TypeValueToToolTipMultiConvertor();

        #region Implementation of IMultiValueConvertor

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two inputs, or either input still unset, leaves the tooltip unchanged.
            if (values.Length < 2)
            {
                return Binding.DoNothing;
            }

            if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[1]))
            {
                return Binding.DoNothing;
            }

            Type type = values[0] as Type;
            if (null != type)
            {
                var typeService = ServiceManager.Instance.GetService<ITypeService>();
                // For example, a value of 5 gives "5 (name)", with name being whatever GetTypeName
                // returns for the type.
                return $"{values[1]} ({typeService.GetTypeName(type)})";
            }

            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter,
            CultureInfo culture)
        {
            // Tooltips are display-only, so converting back throws.
            throw new NotSupportedException();
        }

        #endregion Implementation of IMultiValueConvertor
    }
}
