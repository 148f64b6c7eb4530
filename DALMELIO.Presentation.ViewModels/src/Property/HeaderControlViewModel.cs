/*
 * Base header control model. It creates an empty tooltip model at construction and keeps a tip
 * string that starts empty and raises a change notification only when it changes.
 */
using DALMELIO.Infrastructure.ViewModels;
using DALMELIO.Presentation.ViewModels.Common;

namespace DALMELIO.Presentation.ViewModels.Property;

public class HeaderControlViewModel : ViewModel, IToolTipViewModel
{
    public ToolTipViewModel ToolTip { get; set; }

    

    
    public HeaderControlViewModel()
    {
        ToolTip = new ToolTipViewModel();
    }

    public string Tip
    {
        get => _tip;
        set
        {
            if (_tip != value)
            {
                _tip = value;
                RaisePropertyChanged(nameof(Tip));
            }
        }
    }

    private string _tip = string.Empty;
}
