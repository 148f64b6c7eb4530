using DALMELIO.Infrastructure.Commands;

namespace DALMELIO.Presentation.ViewModels.Property;

/// <summary>
/// Variant Tips can hold s `Control`，Currently designed for `TextBlock` only。
/// </summary>
public class HeaderTipsViewModel : HeaderControlViewModel , IIconHost
{
    /// <summary>
    /// Reference comparison; notifies only when a different instance is assigned.
    /// </summary>
    public object? Icon
    {
        get => _icon;
        set
        {
            if(value != _icon)
            {
                _icon = value;
                RaisePropertyChanged(nameof(Icon));
            }
        }
    }
    private object? _icon;
}
