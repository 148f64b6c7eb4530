/*
 * Splits a collection of calibration result items into halves, so two item sources can each show
 * one part. Parameter "0" selects the first half and any other parameter selects the second. Each
 * call builds a new collection, so later edits to the source collection do not reach either half.
 */
namespace DALMELIO.Presentation.Shell.UserControls.AtomSetting.HandEye;

using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using DALMELIO.Presentation.ViewModels.AtomSetting.HandEye;

public class CalibResultToItemSourceConvertor : IValueConverter
{
    public static CalibResultToItemSourceConvertor Instance { get; } = new CalibResultToItemSourceConvertor();

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (DependencyProperty.UnsetValue.Equals(value) || value == null)
        {
            return Binding.DoNothing;
        }

        // The cast throws if the bound value is any other collection type.
        ObservableCollection<CalibResultItemViewModel> collection = (ObservableCollection<CalibResultItemViewModel>)value;
        // With an odd count the second half gets the extra item: 7 items give Take(3) for "0" and
        // Skip(3), four items, otherwise.
        if (parameter as string != "0")
        {
            return new ObservableCollection<CalibResultItemViewModel>(collection.Skip(collection.Count / 2));
        }

        return new ObservableCollection<CalibResultItemViewModel>(collection.Take(collection.Count / 2));
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return Binding.DoNothing;
    }
}
