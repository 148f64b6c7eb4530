/*
 * Converter that shows an element only while the bound value is a RecipeInstanceViewModel, and
 * collapses it for anything else, including null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Presentation.ViewModels.Recipe;

namespace DALMELIO.Presentation.Shell.UserControls.Recipe
{
    class RecipeInstanceControlVisibilityConvertor : IValueConverter
    {
        /// <summary>
        /// The converter holds no state, so one shared instance serves every binding. An unset
        /// value leaves the target untouched through Binding.DoNothing.
        /// </summary>
        private static readonly RecipeInstanceControlVisibilityConvertor _instance = new RecipeInstanceControlVisibilityConvertor();

        public static RecipeInstanceControlVisibilityConvertor Instance
        {
            get { return _instance; }
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (DependencyProperty.UnsetValue.Equals(value))
                return Binding.DoNothing;

            return value is RecipeInstanceViewModel ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
