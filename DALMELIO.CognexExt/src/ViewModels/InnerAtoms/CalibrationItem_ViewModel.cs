/*
 * Wraps one CalibrationItem for data binding: every property reads from the wrapped item and
 * writes straight through to it, then raises a change notification so bound views refresh, even
 * when the value is unchanged.
 */
namespace DALMELIO.CognexExt.ViewModels.InnerAtoms;

using DALMELIO.CognexExt.Models.InnerAtoms.CogToolInnerAtoms;
using DALMELIO.Infrastructure.ViewModels;

public class CalibrationItem_ViewModel : ViewModel
{
    /// <summary>
    /// The wrapped model; the properties below keep no state of their own, so changes made directly
    /// on it are not announced to the view.
    /// </summary>
    public CalibrationItem _Item { get; set; }

    public CalibrationItem_ViewModel(CalibrationItem item)
    {
        _Item = item;
    }

    public string CalibFileName
    {
        get => _Item.CalibFileName;
        set
        {
            _Item.CalibFileName = value;
            RaisePropertyChanged(nameof(CalibFileName));
        }
    }

    public bool IsSelected
    {
        get => _Item.IsSelected;
        set
        {
            _Item.IsSelected = value;
            RaisePropertyChanged(nameof(IsSelected));
        }
    }

    public bool IsValidy
    {
        get => _Item.IsValidy;
        set
        {
            _Item.IsValidy = value;
            RaisePropertyChanged(nameof(IsValidy));
        }
    }

    public bool IsExists
    {
        get => _Item.IsExists;
        set
        {
            _Item.IsExists = value;
            RaisePropertyChanged(nameof(IsExists));
        }
    }
}
