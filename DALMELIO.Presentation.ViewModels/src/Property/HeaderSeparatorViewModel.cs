/*
 * Separator header with an orientation. The setter raises a change notification on every
 * assignment, even when the value is equal.
 */
using DALMELIO.Models.Base.Specific.Enums;

namespace DALMELIO.Presentation.ViewModels.Property;
public class HeaderSeparatorViewModel:HeaderControlViewModel
{
    public VPOrientationEnum Orientation
    {
        get => _orientation;
        set
        {
            _orientation = value;
            RaisePropertyChanged(nameof(Orientation));
        }
    }
    private VPOrientationEnum _orientation;
}
