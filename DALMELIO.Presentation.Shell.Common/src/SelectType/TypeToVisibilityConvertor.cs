/*
 * Value converter that shows an element only for tree nodes whose type matches the kind named in
 * the converter parameter: generic types for "Generic", array types for "Array". Nodes without a
 * type, values of other kinds, and any other parameter all give Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Models.Base;

namespace DALMELIO.Presentation.Shell.Common.SelectType
{
    class TypeToVisibilityConvertor : IValueConverter
    {
        /// <summary>
        /// The converter holds no state, so one shared instance can serve every binding.
        /// </summary>
        private static readonly TypeToVisibilityConvertor _instance = new TypeToVisibilityConvertor();

        public static TypeToVisibilityConvertor Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // An unresolved binding source leaves the target unchanged rather than hiding it.
            if (DependencyProperty.UnsetValue.Equals(value)) { return Binding.DoNothing; }
            TypeInfo info = value as TypeInfo;
            string typeKind = parameter as string;
            if (info != null && info.Type != null)
            {

                if (info.Type.IsGenericType && typeKind == "Generic")
                {
                    return Visibility.Visible;
                }
                if (info.Type.IsArray && typeKind == "Array")
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        /// <summary>
        /// One-way only: changes on the target are never written back.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
