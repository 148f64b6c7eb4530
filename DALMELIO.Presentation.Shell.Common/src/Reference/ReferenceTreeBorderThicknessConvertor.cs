/*
 * Maps a bool to a uniform border thickness: true gives 0 and false gives 1 on every side. An
 * unset value leaves the target unchanged, while null or a non-bool throws at the cast. Converting
 * back does nothing.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.Common.Reference
{
    class ReferenceTreeBorderThicknessConvertor : IValueConverter
    {
        private static readonly ReferenceTreeBorderThicknessConvertor _instance = new ReferenceTreeBorderThicknessConvertor();

        public static ReferenceTreeBorderThicknessConvertor Instance => _instance;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
            {
                return Binding.DoNothing;
            }

            return (bool)value ? new Thickness(0) : new Thickness(1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
