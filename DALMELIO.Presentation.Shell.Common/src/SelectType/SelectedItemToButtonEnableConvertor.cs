/*
 * Enables a control once a type is actually chosen. It returns true when the first bound value is
 * a TypeInfo whose Type is set, and false for anything else, including null. While that value is
 * still unset, it leaves the target unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Models.Base;

namespace DALMELIO.Presentation.Shell.Common.SelectType
{
    internal class SelectedItemToButtonEnableConvertor : IMultiValueConverter
    {
        public static SelectedItemToButtonEnableConvertor Instance => _instance;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(values[0]))
                return Binding.DoNothing;

            if (values[0] is TypeInfo typeInfo && typeInfo.Type != null) return true;

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static readonly SelectedItemToButtonEnableConvertor _instance = new();
    }
}
