/*
 * Decides whether a previous or next button is shown from a current index and an item count. Any
 * non-null parameter marks the next button, and no parameter marks the previous one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.ImageAcq
{
	internal class PreNextCountToVisibilityConvertor : IMultiValueConverter {

        public static PreNextCountToVisibilityConvertor Instance { get; } = new PreNextCountToVisibilityConvertor();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null array, or a first value that is null or unset, shows the button, because the
            // null-conditional result is then null or true, and both are unequal to false.
            if (values == null ||
                values.FirstOrDefault()?.Equals(DependencyProperty.UnsetValue) != false)
            {
                return Visibility.Visible;
            }


            try
            {
                int index = (int)values[0];
                int count = (int)values[1];
                bool isNext = parameter != null;

                bool isEnableBtn;
                if (count == 0)
                {
                    isEnableBtn = false;
                }
                else if (isNext)
                {
                    isEnableBtn = index < count - 1;
                }
                else
                {
                    isEnableBtn = index > 0;
                }

                // With count 5, next shows for index 0 to 3 and previous for 1 to 4; count 0 hides
                // both. Non-int or missing values are caught and show the button.
                return isEnableBtn ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception)
            {
            }

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) {
			throw new NotSupportedException();
		}
	}
}
