/*
 * Multi-binding converter that decides whether a navigation-bar connector line is shown, from an
 * item index in values[0] and the current index in values[1]. With the parameter "header" the line
 * is hidden only for item 1; otherwise it is hidden for the item equal to the current index.
 * Hidden rather than Collapsed keeps the line's space in the layout.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.Common.Wizard
{
    internal class NavigateBarLineVisibilityMultiConvertor : IMultiValueConverter
    {
        public static NavigateBarLineVisibilityMultiConvertor Instance { get; }=new NavigateBarLineVisibilityMultiConvertor();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // If either index is still unresolved, the target is left unchanged; otherwise both
            // must be boxed ints or the casts throw.
            if (DependencyProperty.UnsetValue.Equals(values[0]) || DependencyProperty.UnsetValue.Equals(values[1])) { return Binding.DoNothing; }
            string key = parameter as string;
            int itemIndex = (int)values[0];
            int currIndex = (int)values[1];
            // Any parameter other than "header", including a missing one, falls through to the
            // index comparison.
            if (key?.ToLower() == "header")
            {
                // Example: with header, itemIndex 1 gives Hidden and itemIndex 2 gives Visible,
                // whatever currIndex is.
                return itemIndex == 1 ? Visibility.Hidden : Visibility.Visible;
            }
            return itemIndex == currIndex ? Visibility.Hidden : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
