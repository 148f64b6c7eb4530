/*
 * Maps a NavigateItemViewModel to a grid width that hides the preview region for steps that come
 * before PositionControl.
 */
using System;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;

namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye
{
    internal class PreviewRegionWidthConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if ((DependencyProperty.UnsetValue.Equals(value)) || value is null)
            {
                return Binding.DoNothing;
            }
            // The item's Tag is unboxed to int and compared with PositionControl's value. A lower
            // value gives zero width; anything else gives 1* so the region fills the remaining
            // space. The value must be a NavigateItemViewModel whose Tag is an int.
            return ((int)((value as NavigateItemViewModel).Tag) < (int)NavigateStepType.PositionControl) ? new GridLength(0) : new GridLength(1, GridUnitType.Star);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing; ;
        }

        public static PreviewRegionWidthConvertor Instance { get; } = new PreviewRegionWidthConvertor();

    }
}
