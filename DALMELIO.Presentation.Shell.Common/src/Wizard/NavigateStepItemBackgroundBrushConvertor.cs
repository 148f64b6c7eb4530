/*
 * Multi-binding converter that picks a navigation step's background brush from the step's index in
 * values[0] and the current step number in values[1]. The three brushes are looked up once, when
 * the shared Instance is created, from the application resources, so those keys must exist by the
 * time the class is first used.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.Common.Wizard
{
    internal class NavigateStepItemBackgroundBrushConvertor : IMultiValueConverter
    {
        /// <summary>
        /// FindResource throws if the key is missing; a resource that is not a SolidColorBrush
        /// gives null.
        /// </summary>
        private readonly SolidColorBrush _navStepCurrentBackgroundBrush = Application.Current.FindResource("NavStepCurrentBackgroundBrush") as SolidColorBrush;
        private readonly SolidColorBrush _navStepFinishedBackgroundBrush = Application.Current.FindResource("NavStepFinishedBackgroundBrush") as SolidColorBrush;
        private readonly SolidColorBrush _navStepBackgroundBrush = Application.Current.FindResource("NavStepBackgroundBrush") as SolidColorBrush;
        public static NavigateStepItemBackgroundBrushConvertor Instance { get; } = new NavigateStepItemBackgroundBrushConvertor();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[1])) return Binding.DoNothing;
            int itemIndex = (int)values[0];
            int currIndex = (int)values[1];
            // currIndex is compared one lower: with currIndex 3, item 2 gets the current brush,
            // items 3 and above get the NavStepFinishedBackgroundBrush brush, and items 0 and 1
            // get the default brush.
            if (itemIndex == currIndex - 1)
            {
                return _navStepCurrentBackgroundBrush;
            }
            return currIndex - 1 < itemIndex ? _navStepFinishedBackgroundBrush : _navStepBackgroundBrush;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
