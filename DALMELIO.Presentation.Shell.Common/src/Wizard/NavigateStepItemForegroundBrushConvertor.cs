/*
 * Multi-binding converter that picks a navigation step's foreground brush from the step's index in
 * values[0] and the current step number in values[1], using the same index rule as the background
 * converter. Its three brushes are resolved from the application resources once, when the shared
 * Instance is built.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace DALMELIO.Presentation.Shell.Common.Wizard
{
    internal class NavigateStepItemForegroundBrushConvertor : IMultiValueConverter
    {
        public static NavigateStepItemForegroundBrushConvertor Instance { get; } = new NavigateStepItemForegroundBrushConvertor();

        /// <summary>
        /// FindResource throws if the key is missing; a resource that is not a SolidColorBrush
        /// gives null.
        /// </summary>
        private readonly SolidColorBrush _navStepForegroundBrush = Application.Current.FindResource("NavStepForegroundBrush") as SolidColorBrush;
        private readonly SolidColorBrush _navStepCurrentForegroundBrush = Application.Current.FindResource("NavStepCurrentForegroundBrush") as SolidColorBrush;
        private readonly SolidColorBrush _navStepFinishedForegroundBrush = Application.Current.FindResource("NavStepFinishedForegroundBrush") as SolidColorBrush;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[1])) return Binding.DoNothing;
            int itemIndex = (int)values[0];
            int currIndex = (int)values[1];
            // With currIndex 3, item 2 gets the current brush, items 3 and above get the
            // NavStepFinishedForegroundBrush brush, and items 0 and 1 get the default brush.
            if (itemIndex == currIndex - 1)
            {
                return _navStepCurrentForegroundBrush;
            }
            return currIndex - 1 < itemIndex ? _navStepFinishedForegroundBrush : _navStepForegroundBrush;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
